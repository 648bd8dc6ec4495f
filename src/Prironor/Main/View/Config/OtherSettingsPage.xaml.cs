/*
 * Code-behind for a user control that only loads its XAML and binds it to the shared ConfigWndVm.
 */
using System.Windows.Controls;
using Prironor.Main.ViewModel;

namespace Prironor.Main.View.Config
{
    /// <summary>
    /// OtherSettingsPage.xaml 的交互逻辑
    /// </summary>
    public partial class OtherSettingsPage : UserControl
    {
        public OtherSettingsPage(ConfigWndVm vm)
        {
            InitializeComponent();
            DataContext = vm;
        }
    }
}
