/*
 * Code-behind for a WPF password-change window that binds to a WeakPassWordChange view model. The
 * view model gets the window's Close method, and SetAccountInfo forwards account data to it. The
 * OK handler checks the entries one at a time and, if all pass, runs the view model's change
 * command with the decoded passwords. Every close also calls the view model's CloseWin.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using HSUCF.WPF.Controls;
using Prironor.Main.Model;
using Prironor.Main.ViewModel;
using Prironor.DataModel.Combine;
using Prironor.DataModel.Common;
using Prironor.Common.Utilities;

namespace Prironor.Main.View
{
    /// <summary>
    /// WeakPasswordChange.xaml 的交互逻辑
    /// </summary>
    public partial class WeakPasswordChange : HsWindow
    {
        /// <summary>
        /// View model shared by all handlers here and set as the window's DataContext.
        /// </summary>
        WeakPassWordChange vm;
        public WeakPasswordChange()
        {
            InitializeComponent();
            // Passing Close lets the view model shut this window itself.
            vm = new WeakPassWordChange(Close);
            DataContext = vm;
        }

        public void SetAccountInfo(ObservableCollection<AccountInfo> list, CAccount account, ServerConfig server, string accountText, int sessionId)
        {
            // Forwards all arguments unchanged to the view model.
            vm.SetAccountInfo(list, account, server, accountText, sessionId);
        }

        private void HsWindow_Closing(object sender, CancelEventArgs e)
        {
            // Runs on every close, whether from Cancel, the title bar or the view model's Close
            // callback.
            vm.CloseWin();
        }

        private void btnCancle_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // Checks run in order; the first failure sets the message, focuses its field and
            // returns, so only one message shows at a time.
            if (string.IsNullOrEmpty(User.InnerText))
            {
                vm.MsgContent = ResourceUtility.LoadString("strAccEmpty"); User.Focus();
                return;
            }
            else if (string.IsNullOrEmpty(txtOldPwd.Value))
            {
                vm.MsgContent = ResourceUtility.LoadString("strPasswdEmpty");
                txtOldPwd.Focus();
                return;
            }
            else if (String.IsNullOrEmpty(txtNewPwd.Value))
            {
                vm.MsgContent = ResourceUtility.LoadString("strNewPasswordEmpty");
                txtNewPwd.Focus();
                return;
            }
            else if (String.IsNullOrEmpty(txtRePwd.Value))
            {
                vm.MsgContent = ResourceUtility.LoadString("strFundConfirmPasswd");
                txtRePwd.Focus();
                return;
            }
            else if (HsSecureTextBox.Decode(txtNewPwd.Value) != HsSecureTextBox.Decode(txtRePwd.Value))
            {
                vm.MsgContent = ResourceUtility.LoadString("strFundPasswordDifferent");
                txtNewPwd.Clear();
                txtRePwd.Clear();
                txtRePwd.Focus();
                return;
            }
            else if (HsSecureTextBox.Decode(txtOldPwd.Value) == HsSecureTextBox.Decode(txtNewPwd.Value))
            {
                vm.MsgContent = ResourceUtility.LoadString("strFundOldNewPasswordSame");
                txtNewPwd.Clear();
                txtRePwd.Clear();
                txtNewPwd.Focus();
                return;
            }
            else
            {
                // Array order matters: old password first, new password second.
                vm.ModPwdCommand.Execute(new string[] { HsSecureTextBox.Decode(txtOldPwd.Value), HsSecureTextBox.Decode(txtNewPwd.Value) });
            }
        }


    }
}
