using HSUCF.WPF.Controls;
using Prironor.Main.ViewModel;

namespace Prironor.Main.View
{
    /// <summary>The speed test of the trade and quote servers; both are tested when it opens.</summary>
    public partial class SpeedWnd : HsWindow
    {
        public SpeedWnd()
        {
            InitializeComponent();
            var vm = new SpeedVM();
            DataContext = vm;
            Loaded += (s, e) => vm.LoadCommand.Execute(null);
        }
    }
}
