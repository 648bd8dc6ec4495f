/*
 * Dialog for one PIN operation, chosen by a one-character type code from '1' to '5' that sets the
 * title and decides which PIN fields are shown. The caller configures it through SetAccountInfo,
 * and can pass certificate query results to the view model through SetInfoAdd, before showing it.
 * On OK the inputs are checked in a fixed order. The first failure writes a message into the view
 * model and focuses that field. If all checks pass, the decoded password, the decoded new PIN and
 * the certificate id go to the view model's GmReqCommand and the window closes.
 */
using HSUCF.WPF.Controls;
using Prironor.Common.Config;
using Prironor.Common.Utilities;
using Prironor.DataModel.Combine;
using Prironor.DataModel.Common;
using Prironor.DataModel.Rsponse;
using Prironor.Log;
using Prironor.Main.Model;
using Prironor.Main.ViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace Prironor.Main.View
{
    /// <summary>
    /// PinCodeChange.xaml 的交互逻辑
    /// </summary>
    public partial class PinCodeChange : HsWindow
    {
        private PinCodeChangeVM vm;
        /// <summary>
        /// Type code last passed to SetAccountInfo.
        /// </summary>
        public char cType;
        /// <summary>
        /// Certificate id from SetAccountInfo, sent as the third element of the GmReqCommand
        /// argument; it may be null when the caller chose no certificate.
        /// </summary>
        public string sCertID;
        public PinCodeChange()
        {
            InitializeComponent();
            vm = new PinCodeChangeVM();
            DataContext = vm;
        }

        /// <summary>
        /// Call this before showing the window: it adapts the layout to the type code, then stores
        /// the code and certificate id and forwards the account data to the view model.
        /// </summary>
        public void SetAccountInfo(ObservableCollection<AccountInfo> list, CAccount account, ServerConfig server, string accountText, char stype, string certId)
        {
            SetLocation(stype);
            cType = stype;
            sCertID = certId;
            vm.SetAccountInfo(list, account, server, accountText, stype);
        }
        public void SetInfoAdd(List<RspGmCertQry> arr)
        {
            vm.SetInfoAdd(arr);
        }
        /// <summary>
        /// A code outside '1' to '5', such as '0' or '6', matches no case and leaves the layout
        /// exactly as the XAML defines it.
        /// </summary>
        private void SetLocation(char stype)
        {
            switch (stype)
            {
                case '1':
                    {
                        Title = ResourceUtility.LoadString("strPinApply");
                        labRePin.Content = ResourceUtility.LoadString("strBtnPinConfim");
                    }
                    break;
                // A query takes no PIN, so both PIN boxes and their labels are hidden; btnOk_Click
                // then skips the PIN checks, because those checks test Visibility.
                case '2':
                    {
                        labPin.Visibility = Visibility.Collapsed;
                        labRePin.Visibility = Visibility.Collapsed;
                        txtNewPin.Visibility = Visibility.Collapsed;
                        txtRePin.Visibility = Visibility.Collapsed;
                        Title = ResourceUtility.LoadString("strPinQry");
                        break;
                    }
                // Only the new-PIN box stays visible, relabelled as the new PIN code.
                case '3':
                    {
                        txtRePin.Visibility = Visibility.Collapsed;
                        labRePin.Visibility = Visibility.Collapsed;
                        labPin.Content = ResourceUtility.LoadString("strNewPinCode");
                        Title = ResourceUtility.LoadString("strPinChan");
                        break;
                    }
                case '4':
                    {
                        txtRePin.Visibility = Visibility.Collapsed;
                        labRePin.Visibility = Visibility.Collapsed;
                        Title = ResourceUtility.LoadString("strPinDestroy");
                        break;
                    }
                case '5':
                    {
                        txtRePin.Visibility = Visibility.Collapsed;
                        labRePin.Visibility = Visibility.Collapsed;
                        Title = ResourceUtility.LoadString("strPinPostpone");
                        break;
                    }
            }
        }
        private void btnCancle_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // The checks run top to bottom and stop at the first failure. The PIN checks depend on
            // Visibility, so fields hidden by SetLocation are never required.
            if (string.IsNullOrEmpty(User.InnerText))
            {
                vm.MsgContent = ResourceUtility.LoadString("strAccEmpty");
                User.Focus();
                return;
            }
            else if (string.IsNullOrEmpty(txtPwd.Value))
            {
                vm.MsgContent = ResourceUtility.LoadString("strInputPassword");
                txtPwd.Focus();
                return;
            }
            else if (txtNewPin.Visibility == Visibility.Visible && string.IsNullOrEmpty(txtNewPin.Value))
            {
                vm.MsgContent = ResourceUtility.LoadString("strInputUserPin");
                txtNewPin.Focus();
                return;
            }
            else if (txtNewPin.Visibility == Visibility.Visible && txtRePin.Visibility == Visibility.Visible && !string.IsNullOrEmpty(txtRePin.Value) && txtNewPin.Value != txtRePin.Value)
            {
                vm.MsgContent = ResourceUtility.LoadString("strPinNotConsistent");
                txtRePin.Focus();
                return;
            }
            else if (txtRePin.Visibility == Visibility.Visible && string.IsNullOrEmpty(txtRePin.Value))
            {
                // Reached only when the confirm box is empty or matches. An empty box is reported
                // here because the mismatch check above skips empty values.
                vm.MsgContent = ResourceUtility.LoadString("strPinConfim");
                txtRePin.Focus();
                return;
            }

            // The argument array is ordered password, new PIN, certificate id. The new-PIN box is
            // decoded even when it is hidden.
            vm.GmReqCommand.Execute(new string[3] { HsSecureTextBox.Decode(txtPwd.Value), HsSecureTextBox.Decode(txtNewPin.Value), sCertID });

            // The window closes as soon as the command has been issued; no result is checked here.
            Close();
        }

        private void HsWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {

        }
    }
}
