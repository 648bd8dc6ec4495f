/*
 * Loads every user returned by ClientService into an editable RemarkInfos collection when
 * LoadedCommand runs. On ConfirmCommand, each row's remark is copied into the matching cached user
 * and all rows are saved in one call as AccountRemarkInfo records through the account config, then
 * the close callback receives true. CancelCommand saves nothing and passes false.
 */
using AccountRemarks;
using HSUCF.WPF.Core;
using Prironor.Business.Core.Services;
using Prironor.Common.Config;
using Prironor.DataModel.Combine;
using Prironor.DataModel.Common;
using Prironor.Log;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace AccountRemarkEditing
{
    class RemarkEditorViewModel:ViewModelBase
    {
        /// <summary>
        /// Receives true after a confirmed save and false on cancel; it may be null, since both
        /// calls use the null-conditional invoke.
        /// </summary>
        private Action<bool> closeCallback;
        public RemarkEditorViewModel(Action<bool> action)
        {
            this.closeCallback = action;
            this.RemarkInfos = new ObservableCollection<RemarkInfoItem>();
        }

        public ObservableCollection<RemarkInfoItem> RemarkInfos
        {
            get { return GetValue(() => RemarkInfos); }
            set { SetValue(() => RemarkInfos, value); }
        }

        public ICommand LoadedCommand
        {
            // Each read of the property builds a new RelayCommand around the same handler.
            get { return new RelayCommand(Loaded); }
        }

        public ICommand ConfirmCommand
        {
            get { return new RelayCommand(Confirm); }
        }

        public ICommand CancelCommand
        {
            get { return new RelayCommand(Cancel); }
        }

        private void FillGridData()
        {
            // Rows are appended to the existing collection without clearing it, so each run adds
            // one row per user.
            foreach(var user in ClientService.GetInstance().GetAllUsers())
            {
                var info = new RemarkInfoItem();
                info.Account = user.OperatorNo;
                info.FundAccount = user.AccountID;
                info.Name = user.AccountName;
                info.Remark = user.Remark;
                this.RemarkInfos.Add(info);
            }
        }
        #region 命令处理

        /// <summary>
        /// 加载数据
        /// </summary>
        private void Loaded()
        {
            FillGridData();
        }

        private void Confirm()
        {
            List<AccountRemarkInfo> infos = new List<AccountRemarkInfo>();
            var users = ClientService.GetInstance().GetAllUsers();
            foreach (var item in RemarkInfos)
            {
                Console.WriteLine(item.Remark);
                var info = new AccountRemarkInfo();
                info.Account = item.Account;
                info.FundAccount = item.FundAccount;
                info.Remark = item.Remark;
                infos.Add(info);

                //更新缓存中用户
                var model = users.FirstOrDefault(x => x.OperatorNo == item.Account && x.AccountID == item.FundAccount);
                if (model != null)
                {
                    model.Remark = item.Remark;
                }

            }
            // Runs after the loop, so the cache already holds the new remarks before the whole
            // list is persisted.
            ConfigManager.GetInstance().AccountConfig.SaveAccountRemarkInfo(infos);
            
            closeCallback?.Invoke(true);
        }
       
        private void Cancel()
        {
            closeCallback?.Invoke(false);
        }
        #endregion
    }
}
