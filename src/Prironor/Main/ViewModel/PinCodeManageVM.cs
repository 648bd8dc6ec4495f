/*
 * Backs the certificate management window: it holds the account list, default account, server and
 * account text passed to SetAccountInfo, and shows certificate rows from the client service's
 * certificate replies. SetAccountInfo subscribes RspGmCertQryNotify to the service event and
 * CloseWin unsubscribes it, so the two must be paired to stop a closed window from receiving
 * replies. Each reply is handled on the UI thread. Query replies are buffered in CertInfoListTemp
 * and copied into the bound CertInfoList only when the last one arrives, while the other operation
 * types only report success or failure in a message box.
 */
using Prironor.Business.Core.Services;
using Prironor.Common.Extend;
using Prironor.Common.Utilities;
using Prironor.DataModel.Combine;
using Prironor.DataModel.Common;
using Prironor.DataModel.Rsponse;
using Prironor.Main.Model;
using Prironor.Main.View;
using HSUCF.WPF.Controls;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Prironor.Main.ViewModel
{
    public class PinCodeManageVM : ValidationData
    {
        /// <summary>
        /// The window passed to the constructor; the cast throws if the sender is not a
        /// PinCodeManage.
        /// </summary>
        private PinCodeManage PinCodeManWnd;

        /// <summary>
        /// 账户
        /// </summary>
        private string _TextAccount;

        /// <summary>
        /// 默认节点
        /// </summary>
        private ServerConfig _DefaultSystem;

        /// <summary>
        /// 账户集合
        /// </summary>
        private ObservableCollection<AccountInfo> _AccountList;

        /// <summary>
        /// 动态口令集合
        /// </summary>
        private ObservableCollection<GmCertInfo> _CertInfoList;
        /// <summary>
        /// Staging buffer for query replies received before the last one; it is emptied whenever a
        /// query ends, whether it succeeds or fails.
        /// </summary>
        private ObservableCollection<GmCertInfo> CertInfoListTemp;

        /// <summary>
        /// User whose API handle releaseApi returns to the client service; it is public and is
        /// assigned from outside this class.
        /// </summary>
        public UserBase userinfo;

        /// <summary>
        /// 默认账户
        /// </summary>
        private CAccount _DefaultAccount;
        public PinCodeManageVM(object sender)
        {
            AccountList = new ObservableCollection<AccountInfo>();
            CertInfoList = new ObservableCollection<GmCertInfo>();
            CertInfoListTemp = new ObservableCollection<GmCertInfo>();
            PinCodeManWnd = (PinCodeManage)sender;

            // The view wraps the CertInfoList instance created just above; assigning a new
            // collection to CertInfoList later leaves viewsource on the old one.
            viewsource = CollectionViewSource.GetDefaultView(CertInfoList);
        }

        public ICollectionView viewsource { get; set; }


        public void CloseWin()
        {
            ClientService.GetInstance().RspGmCertQryNotify -= RspGmCertQryNotify;
        }
        /// <param name="value"></param>
        /// <param name="iType"> 1 申请， 2 查询， 3 修改， 4 销毁， 5 延期</param>
        public void RspGmCertQryNotify(RspGmCertQry value, int iType, bool bLast)
        {
            // Runs the body synchronously on the UI dispatcher, so the bound collections and the
            // message boxes are touched only from the UI thread, whatever thread raised the event.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                // A null reply means no data: for a query it reports empty data and clears any
                // rows shown; for every other type it is ignored.
                if (value == null)
                {
                    if (iType == 2)
                    {
                        HsMessageBox.Show(ResourceUtility.LoadString("strDataEmpty"), ResourceUtility.LoadString("strPrompt"), MessageBoxButton.OK);
                        if (CertInfoList.Count != 0)
                        {
                            CertInfoList.Clear();
                            viewsource?.Refresh();
                        }
                    }
                    return;
                }

                if (value.ErrorNo != 0)
                {
                    // For an iType outside 1 to 5 the text stays empty.
                    string failText = "";
                    switch (iType)
                    {
                        case 1:
                            failText = ResourceUtility.LoadString("strApplyFailed") + value.ErrorInfo;
                            break;
                        case 2:
                            failText = ResourceUtility.LoadString("strQryFailed") + value.ErrorInfo;
                            break;
                        case 3:
                            failText = ResourceUtility.LoadString("strModFailed") + value.ErrorInfo;
                            break;
                        case 4:
                            failText = ResourceUtility.LoadString("strDestructFailed") + value.ErrorInfo;
                            break;
                        case 5:
                            failText = ResourceUtility.LoadString("strDelayFailed") + value.ErrorInfo;
                            break;
                    }
                    // Only the last reply of a batch shows a message, so a multi-part failure
                    // produces a single box.
                    if (bLast)
                        HsMessageBox.Show(failText, ResourceUtility.LoadString("strPrompt"), MessageBoxButton.OK);
                    // A query that ends in an error drops the rows buffered before it.
                    if (iType == 2 && bLast)
                        CertInfoListTemp.Clear();
                }
                else
                {
                    if (iType == 2)
                    {
                        lock (CertInfoListTemp)
                        {
                            // Replies with the same CertID update one row, and each new CertID is
                            // inserted at the front, so replies for A, B, C end up listed C, B, A.
                            GmCertInfo certInfo = CertInfoListTemp.FirstOrDefault(x => x.CertID == value.CertID);
                            if (certInfo == null)
                            {
                                certInfo = new GmCertInfo();
                                CertInfoListTemp.Insert(0, certInfo);
                            }
                            certInfo.CertID = value.CertID;
                            certInfo.OperatorID = value.OperatorID;
                            certInfo.DeviceID = value.DeviceID;
                            certInfo.CertInfo = value.CertInfo;

                            // On the last reply the staged rows replace the whole displayed list
                            // in one pass, and the buffer is then emptied for the next query.
                            if (bLast)
                            {
                                CertInfoList.Clear();
                                foreach (GmCertInfo gm in CertInfoListTemp)
                                {
                                    CertInfoList.Add(gm);
                                }
                                CertInfoListTemp.Clear();
                            }
                            viewsource?.Refresh();
                        }
                    }
                    string successText = "";
                    switch (iType)
                    {
                        case 1:
                            // ErrorInfo is appended to the success text as well.
                            successText = ResourceUtility.LoadString("strApplySuccessful") + value.ErrorInfo;
                            break;
                        case 2:
                            successText = ResourceUtility.LoadString("strQrySuccessful") + value.ErrorInfo;
                            break;
                        case 3:
                            successText = ResourceUtility.LoadString("strModSuccessful") + value.ErrorInfo;
                            break;
                        case 4:
                            successText = ResourceUtility.LoadString("strDestructSuccessful") + value.ErrorInfo;
                            break;
                        case 5:
                            successText = ResourceUtility.LoadString("strDelaySuccessful") + value.ErrorInfo;
                            break;
                    }
                    if (bLast)
                        HsMessageBox.Show(successText, ResourceUtility.LoadString("strPrompt"), MessageBoxButton.OK);
                }

            }), null);
        }
        /// <summary>
        /// 设置账户
        /// </summary>
        /// <param name="list"></param>
        public void SetAccountInfo(ObservableCollection<AccountInfo> list, CAccount account, ServerConfig server, string accountText)
        {
            // Each entry is inserted at index 0, so new entries come before existing ones in
            // reverse input order: input X, Y onto existing Z gives Y, X, Z.
            foreach (AccountInfo info in list)
            {
                AccountList.Insert(0, info);
            }

            // A null account keeps the previous default.
            if (account != null)
            {
                DefaultAccount = account;
            }
            // Unlike the account, a null server or null text is assigned as is.
            DefaultSystem = server;
            TextAccount = accountText;

            // Removing the handler before adding it keeps a single subscription when
            // SetAccountInfo is called more than once.
            ClientService.GetInstance().RspGmCertQryNotify -= RspGmCertQryNotify;
            ClientService.GetInstance().RspGmCertQryNotify += RspGmCertQryNotify;
        }


        /// <summary>
        /// 账户
        /// </summary>
        public string TextAccount
        {
            get { return _TextAccount; }
            set
            {
                if (_TextAccount != value)
                {
                    _TextAccount = value;
                    NotifyPropertyChange("TextAccount");
                }
            }
        }

        /// <summary>
        /// 默认节点
        /// </summary>
        public ServerConfig DefaultSystem
        {
            get { return _DefaultSystem; }
            set
            {
                if (_DefaultSystem != value)
                {
                    _DefaultSystem = value;
                    NotifyPropertyChange("DefaultSystem");
                }
            }
        }

        /// <summary>
        /// 账户集合
        /// </summary>
        public ObservableCollection<AccountInfo> AccountList
        {
            get { return _AccountList; }
            set
            {
                // Notifies without an equality check, unlike TextAccount and DefaultSystem.
                _AccountList = value;
                NotifyPropertyChange("AccountList");
            }
        }

        /// <summary>
        /// 动态口令集合
        /// </summary>
        public ObservableCollection<GmCertInfo> CertInfoList
        {
            get { return _CertInfoList; }
            set
            {
                _CertInfoList = value;
                NotifyPropertyChange("CertInfoList");
            }
        }

        /// <summary>
        /// 默认账户
        /// </summary>
        public CAccount DefaultAccount
        {
            get { return _DefaultAccount; }
            set
            {
                _DefaultAccount = value;
                NotifyPropertyChange("DefaultAccount");
            }
        }

        /// <summary>
        /// Returns the user to the client service once and clears the field, so a second call does
        /// nothing.
        /// </summary>
        public void releaseApi()
        {
            if (userinfo != null)
                ClientService.GetInstance().ReleaseApi(userinfo);
            userinfo = null;
        }

    }
}
