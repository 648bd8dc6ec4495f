/*
 * Closing only hides the window: the three password boxes are emptied, the view model is notified,
 * and the close is cancelled.
 */
namespace Prironor.Main.View
{
    public partial class WeakPasswordChange : HSUCF.WPF.Controls.HsWindow
    {
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            this.Hide();//不关闭窗口，程序退出时直接关闭窗口

            // Emptying the boxes means earlier entries are not shown when the same window is
            // displayed again.
            txtNewPwd.Clear();
            txtRePwd.Clear();
            txtOldPwd.Clear();
            vm.CloseWin();
            e.Cancel = true;
        }
    }
}
