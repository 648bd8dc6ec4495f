/*
 * Window code-behind that gives its view model a close callback and runs the view model's
 * LoadedCommand once the window has loaded.
 */
using HSUCF.WPF.Controls;
using Prironor.Common.Utilities;
using Prironor.Main.ViewModel;
using System.Windows;
using System.Windows.Interop;

namespace Prironor.Main.View
{
    /// <summary>
    /// AccountRemarkWnd.xaml 的交互逻辑
    /// </summary>
    public partial class AccountRemarkWnd
    {
        public AccountRemarkWnd()
        {
            InitializeComponent();
            DataContext = new AccountRemarkVM(close);
            Loaded += (s, e) => ((AccountRemarkVM)DataContext).LoadedCommand.Execute(null);
        }
        private void close(bool dialogRet)
        {
            // Setting DialogResult on a window not opened with ShowDialog throws, so it is set
            // only while the thread is modal.
            if(ComponentDispatcher.IsThreadModal)
            {
                DialogResult = dialogRet;
            }
            Close();
        }
    }


}
