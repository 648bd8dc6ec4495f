using System;
using System.Windows;
using System.ComponentModel;
using Prironor.Common.Utilities;

namespace Prironor.Main.View
{
    public partial class WeakPasswordChange : HSUCF.WPF.Controls.HsWindow
    {
        private Prironor.Main.ViewModel.WeakPassWordChange _viewModel;
        public WeakPasswordChange()
        {
            InitializeComponent();

            // The view model gets Close as a callback, so when it closes the dialog it also runs
            // the hide-and-clear path in OnClosing.
            _viewModel = new Prironor.Main.ViewModel.WeakPassWordChange(new Action(Close));
            this.DataContext = _viewModel;
        }
        public void SetAccountInfo(System.Collections.ObjectModel.ObservableCollection<Prironor.Main.Model.AccountInfo> list, Prironor.DataModel.Combine.CAccount Account, Prironor.DataModel.Common.ServerConfig System, string accountText)
        {
            _viewModel.SetAccountInfo(list, Account, System, accountText);
        }

        private void window_Closing(object sender, CancelEventArgs e)
        {
        }

     
        /// <summary>
        /// Closing is always cancelled: the window is hidden and the three password boxes are
        /// cleared, so one instance can be shown again with empty fields.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            this.Hide();//不关闭窗口，程序退出时直接关闭窗口

            txtNewPwd.Clear();
            txtRePwd.Clear();
            txtOldPwd.Clear();
            _viewModel.CloseWin();
            // Without this the window would really close and could not be shown again.
            e.Cancel = true;
        }

        private void btnCancle_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// The checks run in a fixed order and stop at the first failure. Each failure shows its
        /// own message and moves focus to the field that needs fixing.
        /// </summary>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(User.InnerText))
            {
                _viewModel.MsgContent = ResourceUtility.LoadString("String", "str006013");
                User.Focus();
                return;
            }
            else if (string.IsNullOrEmpty(txtOldPwd.Value))
            {
                _viewModel.MsgContent = ResourceUtility.LoadString("String", "str006002");
                txtOldPwd.Focus();
                return;
            }
            else if (string.IsNullOrEmpty(txtNewPwd.Value))
            {
                _viewModel.MsgContent = ResourceUtility.LoadString("String", "str006003");
                txtNewPwd.Focus();
                return;
            }
            else if (string.IsNullOrEmpty(txtRePwd.Value))
            {
                _viewModel.MsgContent = ResourceUtility.LoadString("String", "str006004");
                txtRePwd.Focus();
                return;
            }
            else if (HSUCF.WPF.Controls.HsSecureTextBox.Decode(txtNewPwd.Value) != HSUCF.WPF.Controls.HsSecureTextBox.Decode(txtRePwd.Value))
            {
                _viewModel.MsgContent = ResourceUtility.LoadString("String", "str006005");
                txtNewPwd.Clear();
                txtRePwd.Clear();
                txtRePwd.Focus();
                return;
            }
            else if (HSUCF.WPF.Controls.HsSecureTextBox.Decode(txtOldPwd.Value) == HSUCF.WPF.Controls.HsSecureTextBox.Decode(txtNewPwd.Value))
            {
                _viewModel.MsgContent = ResourceUtility.LoadString("String", "str006016");
                txtNewPwd.Clear();
                txtRePwd.Clear();
                txtNewPwd.Focus();
                return;
            }
            else
            {
                // The decoded values are passed in order: old password first, then new.
                _viewModel.ModPwdCommand.Execute(new string[]{ HSUCF.WPF.Controls.HsSecureTextBox.Decode(txtOldPwd.Value),
                HSUCF.WPF.Controls.HsSecureTextBox.Decode(txtNewPwd.Value)});
            }
        }
    }
}
