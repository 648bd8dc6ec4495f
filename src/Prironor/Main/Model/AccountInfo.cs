/*
 * Wraps a CAccount for binding, adding a remark and a display name that shows the remark when it
 * has visible text and the account name otherwise. Setting Remark notifies Remark, then
 * DisplayName, so bound views refresh both.
 */
using System;
using System.ComponentModel;

using Prironor.Main;
using Prironor.DataModel.Combine;

namespace Prironor.Main.Model {
    public class AccountInfo : CAccount, INotifyPropertyChanged {
        private string remark;
        private string displayName;

        public event PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged(string propertyName) {
            if (PropertyChanged != null) {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public AccountInfo() {

        }

        /// <summary>
        /// Copies six CAccount properties from info; Remark starts null, so DisplayName falls back
        /// to AccountName.
        /// </summary>
        public AccountInfo(CAccount info) {
            this.IsCheck = info.IsCheck;
            this.Account = info.Account;
            this.AccountName = info.AccountName;
            this.ServerKey = info.ServerKey;
            this.SessionID = info.SessionID;
            this.PassWord = info.PassWord;
        }

        public string Remark {
            get { return remark; }
            set {
                if (value != remark) {
                    remark = value;
                    this.RaisePropertyChanged("Remark");
                    // DisplayName is raised only when the recomputed text differs from the cached
                    // value.
                    this.DisplayName = refreshDisplayName();
                }
            }
        }

        public string DisplayName {
            get {
                // Recomputed on each read, so the cached field follows Remark and AccountName
                // without raising an event.
                displayName = refreshDisplayName();
                System.Console.WriteLine("DisplayName: " + displayName);
                return displayName;
            }
            set {
                if (value != displayName) {
                    displayName = value;
                    this.RaisePropertyChanged("DisplayName");
                }
            }
        }

        private String refreshDisplayName() {
            // A remark of "  " counts as empty, so the account name is shown.
            if (!string.IsNullOrWhiteSpace(remark)) {
                return remark;
            }
            return AccountName;
        }
    }
}
