using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using HSUCF.WPF.Core;
using Prironor.Business.Core.Services;
using Prironor.Common.Utilities;
using Prironor.DataModel.Combine;
using Prironor.DataModel.Common;
using Prironor.Main.Model;

namespace Prironor.Main.ViewModel
{
    /// <summary>
    /// View model of the weak-password change: asks the counter to change the password of the
    /// signed-in session. Success closes the window; a refusal shows the counter's text.
    /// </summary>
    public class WeakPassWordChange : ValidationData
    {
        private readonly Action close;
        private string _TextAccount;
        private string _MsgContent;
        private int sessionId;

        public WeakPassWordChange(Action close)
        {
            this.close = close;
            AccountList = new ObservableCollection<AccountInfo>();
        }

        public ObservableCollection<AccountInfo> AccountList { get; }

        /// <summary>The account whose password is changed.</summary>
        public string TextAccount
        {
            get { return _TextAccount; }
            set
            {
                _TextAccount = value;
                NotifyPropertyChange("TextAccount");
            }
        }

        public string MsgContent
        {
            get { return _MsgContent; }
            set
            {
                _MsgContent = value;
                NotifyPropertyChange("MsgContent");
            }
        }

        public void SetAccountInfo(ObservableCollection<AccountInfo> list, CAccount account, ServerConfig server, string accountText, int sessionId)
        {
            foreach (AccountInfo info in list)
            {
                AccountList.Add(info);
            }
            TextAccount = accountText;
            this.sessionId = sessionId;
        }

        /// <summary>The parameter holds the old password, then the new one.</summary>
        public ICommand ModPwdCommand
        {
            get
            {
                return new RelayCommand<object>(obj =>
                {
                    var args = (string[])obj;
                    string errorInfo;
                    if (ClientService.GetInstance().ReqUserPasswordUpdate(TextAccount, sessionId, args[0], args[1], out errorInfo))
                    {
                        close();
                    }
                    else
                    {
                        MsgContent = errorInfo;
                    }
                });
            }
        }

        /// <summary>Clears what was shown, so the window can be shown again for another session.</summary>
        public void CloseWin()
        {
            MsgContent = "";
            AccountList.Clear();
        }
    }
}
