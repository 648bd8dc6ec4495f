/*
 * Code-behind for a user control that only loads its XAML and binds it to the shared ConfigWndVm.
 */
using System.Windows.Controls;
using Prironor.Main.ViewModel;

namespace Prironor.Main.View.Config
{
    /// <summary>
    /// MouseShortcutsPage.xaml 的交互逻辑
    /// </summary>
    public partial class MouseShortcutsPage : UserControl
    {
        public MouseShortcutsPage(ConfigWndVm vm)
        {
            InitializeComponent();
            DataContext = vm;
        }
    }
}
