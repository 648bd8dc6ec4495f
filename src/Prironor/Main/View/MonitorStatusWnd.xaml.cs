using HSUCF.WPF.Controls;

namespace Prironor.Main.View
{
    /// <summary>The monitor readings of the signed-in operator: CPU, memory, ping and order response time.</summary>
    public partial class MonitorStatusWnd : HsWindow
    {
        public MonitorStatusWnd()
        {
            InitializeComponent();
            var vm = new MonitorStatusViewModel();
            DataContext = vm;
            exchangeBox.SelectionChanged += (s, e) => vm.SwitchExchangeCommand.Execute(null);
        }
    }
}
