/*
 * Shows its XAML content with the given ConfigWndVm as data context, so every binding on the page
 * reads from that view model.
 */
namespace Prironor.Main.View.Config
{
    using Prironor.Main.ViewModel;
    using System.Windows.Controls;

    /// <summary>
    /// ClientCommPage.xaml 的交互逻辑
    /// </summary>
    public partial class ClientCommPage : UserControl
    {
        public ClientCommPage(ConfigWndVm vm)
        {
            this.InitializeComponent();
            this.DataContext = vm;
        }
    }
}
