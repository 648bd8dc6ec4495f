/*
 * Backs a dialog that lists every user returned by the client service, showing operator number,
 * fund account, name and remark, and lets the remarks be edited. The loaded command fills
 * RemarkInfos from GetAllUsers, wrapping each user in an AcctRemarkInfo whose Remark raises change
 * notifications. Confirm walks the edited rows, copies them into AccountRemarkInfo records that
 * are saved through the account configuration, and writes each remark back onto the matching user
 * object. Cancel only closes. The close callback receives true after a save and false on cancel.
 */
using Prironor.Business.Core.Services;
using Prironor.Common.Config;
using Prironor.Common.Extend;
using Prironor.Common.Utilities;
using Prironor.DataModel.Combine;
using Prironor.DataModel.Common;
using Prironor.DataModel.Rsponse;
using HSUCF.WPF.Controls;
using HSUCF.WPF.Core;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

namespace Prironor.Main.ViewModel
{
    /// <summary>
    /// Editable row for one user; only Remark raises PropertyChanged, so later changes to the other
    /// properties are not pushed to a bound view.
    /// </summary>
    internal class AcctRemarkInfo: INotifyPropertyChanged
    {
        private string remark;

        public string Account { get; set; }
        public string FundAccount { get; set; }
        public string Name { get; set; }
        public string Remark { get
            {
                return remark;
            }
            set
            {
                // Assigning the same string again raises no event.
                if(remark != value)
                {
                    remark = value;
                    OnPropertyChanged("Remark");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    internal class AccountRemarkVM : ViewModelBase
    {
        /// <summary>
        /// Callback supplied by the owner to close the dialog; the bool tells whether remarks were
        /// saved.
        /// </summary>
        Action<bool> actionClose;

        public AccountRemarkVM(Action<bool> close)
        {
            actionClose = close;
            RemarkInfos = new ObservableCollection<AcctRemarkInfo>();
        }

        public ObservableCollection<AcctRemarkInfo> RemarkInfos
        {
            get { return GetValue(() => RemarkInfos); }
            set { SetValue(() => RemarkInfos, value); }
        }

        public ICommand LoadedCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Init appends to RemarkInfos without clearing it first.
                    Init();
                });
            }
        }

        public ICommand ConfirmCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    List<AccountRemarkInfo> list = new List<AccountRemarkInfo>();
                    // Users are fetched again so the edited remark can be written onto the user
                    // objects as well as saved to configuration.
                    List<UserBase> users = ClientService.GetInstance().GetAllUsers();
                    foreach (AcctRemarkInfo info in RemarkInfos)
                    {
                        Console.WriteLine(info.Remark);
                        AccountRemarkInfo temp = new AccountRemarkInfo();
                        temp.Account = info.Account;
                        temp.FundAccount = info.FundAccount;
                        temp.Remark = info.Remark;
                        list.Add(temp);

                        // Matches on both operator number and fund account, the pair Init copied
                        // from each user; a row with no matching user is skipped here but is still
                        // in the saved list.
                        UserBase user = users.FirstOrDefault(x => x.OperatorNo == info.Account && x.AccountID == info.FundAccount);
                        if (user != null)
                        {
                            user.Remark = info.Remark;
                        }
                    }
                    // The whole list is saved in one call after every row has been collected.
                    ConfigManager.GetInstance().AccountConfig.SaveAccountRemarkInfo(list);

                    actionClose?.Invoke(true);
                });
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    actionClose?.Invoke(false);
                });
            }
        }

        /// <summary>
        /// Copies each user's fields into a new row; Remark is set before the row joins the
        /// collection, so no listener sees that first assignment.
        /// </summary>
        void Init()
        {
            List<UserBase> users = ClientService.GetInstance().GetAllUsers();
            foreach (UserBase user in users)
            {
                AcctRemarkInfo temp = new AcctRemarkInfo();
                temp.Account = user.OperatorNo;
                temp.FundAccount = user.AccountID;
                temp.Name = user.AccountName;
                temp.Remark = user.Remark;
                RemarkInfos.Add(temp);
            }
        }
    }
}
