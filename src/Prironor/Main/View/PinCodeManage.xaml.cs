/*
 * Window for managing PIN certificates. Each button opens a PinCodeChange dialog owned by this
 * window, passing it the account data kept in the view model and a type code taken from the
 * button's name. The destroy action first requires exactly one certificate selected in ExerCert.
 * Closing, whether from the window's closing event or from the confirm button, calls the view
 * model's CloseWin.
 */
using HSUCF.WPF.Controls;
using Prironor.Common.Config;
using Prironor.Common.Utilities;
using Prironor.DataModel.Combine;
using Prironor.DataModel.Common;
using Prironor.Main.Model;
using Prironor.Main.ViewModel;
using System.Collections.ObjectModel;
using System.Windows;

namespace Prironor.Main.View
{
    /// <summary>
    /// PinCodeManage.xaml 的交互逻辑
    /// </summary>
    public partial class PinCodeManage : HsWindow
    {
        private PinCodeManageVM vm;
        public PinCodeManage()
        {
            InitializeComponent();
            // The view model receives a reference to this window.
            vm = new PinCodeManageVM(this);
            DataContext = vm;
        }

        public void SetAccountInfo(ObservableCollection<AccountInfo> list, CAccount account, ServerConfig server, string accountText)
        {
            vm.SetAccountInfo(list, account, server, accountText);
        }

        private void HsWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            vm.CloseWin();
        }

        /// <summary>
        /// Button names map to codes as follows: bthPinApply '1', bthPinQry '2', bthPinChan '3',
        /// bthPinDestroy '4', bthPinPostpone '5', bthConfirm '6'; any other name gives '0'.
        /// </summary>
        private void HsButton_Click(object sender, RoutedEventArgs e)
        {
            if(sender == null)
                return;
            PinCodeChange dialog = new PinCodeChange();
            // Setting Owner keeps the dialog above this window while it is open.
            dialog.Owner = this;
            GmCertInfo certInfo = null;
            HsButton hsbutton = sender as HsButton;
            if(hsbutton == null)
                return;
            char stype = '0';
            if(hsbutton.Name == "bthPinApply")
            {
                stype = '1';
            }
            else if(hsbutton.Name == "bthPinQry")
            {
                stype = '2';
            }
            else if(hsbutton.Name == "bthPinChan")
            {
                stype = '3';
            }
            else if(hsbutton.Name == "bthPinDestroy")
            {
                if(!(DataContext is PinCodeManageVM))
                    return;
                // Destroy needs exactly one selected certificate; with none or several, a prompt
                // is shown and no dialog opens.
                if(ExerCert.SelectedItems == null || ExerCert.SelectedItems.Count != 1)
                {
                    HsMessageBox.Show(ResourceUtility.LoadString("strSelectCert"), ResourceUtility.LoadString("strPrompt"), MessageBoxButton.OK);
                    return;
                }
                // With exactly one selected item, this loop only casts that item to GmCertInfo.
                foreach(var column in ExerCert.SelectedItems)
                {
                    certInfo = (GmCertInfo)column;
                }
                stype = '4';
            }
            else if(hsbutton.Name == "bthPinPostpone")
            {
                stype = '5';
            }
            else if(hsbutton.Name == "bthConfirm")
            {
                stype = '6';
            }
            // Only the destroy branch sets certInfo, so every other code passes a null certificate
            // id.
            dialog.SetAccountInfo(vm.AccountList, vm.DefaultAccount, vm.DefaultSystem, vm.TextAccount, stype, certInfo?.CertID);
            dialog.ShowDialog();
        }

        private void bthConfirm_Click(object sender, RoutedEventArgs e)
        {
            // CloseWin runs before Close.
            vm.CloseWin();
            Close();
        }


    }
}
