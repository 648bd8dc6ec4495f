/*
 * View model for a dialog that runs certificate operations for one fund account. SetAccountInfo
 * fills the bound properties and sets cType, which selects the operation; SetInfoAdd supplies the
 * list used by the query operation. GmReqCommand builds a request from three strings and opens a
 * connection through ClientService. On a worker task it waits for that connection, then sends the
 * request chosen by cType. releaseApi frees the connection the command left in userinfo.
 */
using Prironor.Common.Extend;
using Prironor.DataModel.Combine;
using Prironor.DataModel.Common;
using Prironor.DataModel.Interface;
using Prironor.DataModel.Request;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Collections.ObjectModel;
using Prironor.DataModel.Rsponse;
using Prironor.Business.Core.Services;
using System.Threading.Tasks;
using Prironor.Main.Model;
using Prironor.Common.Utilities;
using System.Windows;
using HSUCF.WPF.Controls;
using HSUCF.WPF.Core;
using System.Windows.Controls;

namespace Prironor.Main.ViewModel
{
  public  class PinCodeChangeVM : ValidationData
  {
      private string _TextAccount;
      /// <summary>
      /// '1' to '5' select enroll, query, reset, revoke and delay; any other value sends no request
      /// after connecting.
      /// </summary>
      public char cType; 
      private ServerConfig _DefaultSystem;
      private ObservableCollection<AccountInfo> _AccountList;
      private CAccount _DefaultAccount;
      private string _MsgContent;
     /// <summary>
     /// Replaced on each run of GmReqCommand, and cleared by releaseApi.
     /// </summary>
     public UserBase userinfo;//保存连接情况
     private List<RspGmCertQry> PinInfo = new List<RspGmCertQry>();

      public PinCodeChangeVM()
      {
          AccountList = new ObservableCollection<AccountInfo>();
      }
      /// <summary>
      /// 界面绑定的用户账号信息
      /// </summary>
      public void SetAccountInfo(ObservableCollection<AccountInfo> list, CAccount account, ServerConfig server, String accountText, char stype)
      {

          foreach (var item in list)
          {
              // Inserting at index 0 reverses the order: A, B, C ends up as C, B, A ahead of any
              // existing entries. Earlier entries are never cleared, so repeated calls accumulate.
              AccountList.Insert(0, item);
          }
          // A null account keeps the previous DefaultAccount.
          if (account != null)
             DefaultAccount = account;
         
          DefaultSystem = server;
          TextAccount = accountText;
          cType = stype;
      }
      public void SetInfoAdd(List<RspGmCertQry> arr)
      {
          // The list reference is kept, not copied, and is handed to ReqGmCertQuery when cType is
          // '2'.
          PinInfo = arr;
      }

      /// <summary>
      /// 账号
      /// </summary>
      public String TextAccount
      {
          get { return _TextAccount; }
          set
          {
              // Notifies only on a change, unlike AccountList, DefaultAccount and MsgContent,
              // which notify on every set.
              if (_TextAccount != value)
              {
                  _TextAccount = value;
                  NotifyPropertyChange("TextAccount");
              }
          }
      }

      /// <summary>
      /// 交易系统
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
      /// 账号列表
      /// </summary>
      public ObservableCollection<AccountInfo> AccountList
      {
          get
          {
              return _AccountList;
          }
          set
          {
              _AccountList = value;
              NotifyPropertyChange("AccountList");
          }
      }

      /// <summary>
      /// 默认账号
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
      /// 消息内容
      /// </summary>
      public String MsgContent
      {
          get { return _MsgContent; }
          set
          {
              _MsgContent = value;
              NotifyPropertyChange("MsgContent");
          }
      }

      /// <summary>
      /// 国密信息请求命令
      /// </summary>
      public ICommand GmReqCommand
      {
          get
          {
              // Each read of the property returns a new command, and no CanExecute check is
              // supplied.
              return new RelayCommand<object>(obj =>
              {
                  ReqGmCertQry reqPwd = new ReqGmCertQry();
                  // The parameter must be a string array of at least three items: password, PIN
                  // code and certificate id, in that order.
                  string[] args = obj as string[];
                  reqPwd.Password = args[0];
                  reqPwd.PinCode = args[1];
                  String certid = args[2];
                  reqPwd.PasswordType = '2';
                  reqPwd.FundAccount = TextAccount;
                  reqPwd.BrokerID = DefaultSystem.BrokerID;
                  userinfo = ClientService.GetInstance().InitGm(reqPwd, DefaultSystem);
                  // If no connection object is returned, the command ends silently without
                  // starting the task.
                  if (userinfo == null)
                      return;
                  Task.Factory.StartNew(()=> 
                  {
                      // The connection gets two chances: after WaitEvent(500), and again after
                      // WaitEvent(5000) if it is still disconnected.
                      userinfo.WaitEvent(500);
                      if (ClientService.GetInstance().GetApiConnectStatus(userinfo) == ApiStatus.DisConnected)
                      {
                          userinfo.WaitEvent(5000);
                      }
                      if (ClientService.GetInstance().GetApiConnectStatus(userinfo) == ApiStatus.DisConnected)
                      {
                          // The message box must be shown on the UI thread, so it is marshalled
                          // through the Dispatcher. The return on the next line ends the task,
                          // while the one inside the lambda only leaves the lambda.
                          Application.Current.Dispatcher.Invoke(new Action(() =>
                          {
                              HsMessageBox.Show("连接失败...", ResourceUtility.LoadString("strPrompt"), MessageBoxButton.OK);
                              return;
                          }));
                          return;
                      }
                      switch (cType)
                      {
                          case '1':
                              ClientService.GetInstance().ReqGmCertEnroll(userinfo);
                              break;
                          case '2':
                              ClientService.GetInstance().ReqGmCertQuery(PinInfo, userinfo);
                              break;
                          case '3':
                              // Reset uses the PIN from the second argument, and revoke uses the
                              // certificate id from the third.
                              ClientService.GetInstance().ReqGmCertReset(reqPwd.PinCode, userinfo);
                              break;
                          case '4':
                              ClientService.GetInstance().ReqGmCertRevoke(certid, userinfo);
                              break;
                          case '5':
                              ClientService.GetInstance().ReqGmCertDelay(userinfo);
                              break;
                      }
                      });
                      
              }
                  );
          }
      }

      public void releaseApi()
      {
          if (userinfo != null)
          {
              ClientService.GetInstance().ReleaseApi(userinfo);
          }
          // Clearing the field makes a second call do nothing, so the connection is not released
          // twice.
          userinfo = null;
      }
  }
}
