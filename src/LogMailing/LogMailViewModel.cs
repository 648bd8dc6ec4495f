/*
 * Backs a window that shows the logger's in-memory buffer and lets the user prune old log files or
 * mail recent logs as a zipped attachment. Mailing reads the sender and recipients from the mail
 * configuration and builds the subject and body from every user account. It then collects recent
 * files through the two file-gathering methods, zips them and starts an asynchronous send. The
 * completion handler disposes the client and message, reports the result on the UI thread and
 * deletes the zip. The msg and postButton fields carry state from the post command to that
 * handler, and button captions double as busy markers that block repeated clicks.
 */
#region Using Directives

using HSUCF.WPF.Controls;
using HSUCF.WPF.Core;
using Mt.Business.Core.Services;
using Mt.Common.Config;
using Mt.Common.Utilities;
using Mt.DataModel.Common;
using Mt.DataModel.Combine;
using Mt.Log;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

#endregion Using Directives

namespace LogMailing
{
    internal class LogMailViewModel : ViewModelBase
    {
        /// <summary>
        /// Window this view model drives; its Activated event refreshes the log list, and the close
        /// command only hides it.
        /// </summary>
        HsWindow curWindow;
        public LogMailViewModel(HsWindow window)
        {
            curWindow = window;
            curWindow.Activated += curWindow_Activated;
        }

        /// <summary>
        /// Runs on every activation, so reopening the hidden window shows the logger's current
        /// buffer rather than a stale copy.
        /// </summary>
        void curWindow_Activated(object sender, EventArgs e)
        {
            LogBuff = NLogger.LogBuffer;            
        }      

        /// <summary>
        /// Set by PostLogCommand and read later by client_SendCompleted to restore the caption;
        /// null until the first post.
        /// </summary>
        HsButton postButton = null;

        /// <summary>
        /// Message of the send in progress; a new post replaces it, and the completion handler
        /// disposes whichever message the field holds at that time.
        /// </summary>
        MailMessage msg = null;
        /// <summary>
        /// Handles SmtpClient.SendCompleted by disposing the client and message, then queuing the
        /// UI work on the dispatcher: restore the caption and show failure or success, and on a
        /// confirmed success hide the window and reactivate its owner.
        /// </summary>
        void client_SendCompleted(object sender, AsyncCompletedEventArgs e)
        {         
            SmtpClient client = sender as SmtpClient;
            if (client != null)
            {
                client.Dispose();
            }

            if (msg != null)
            {
                msg.Dispose();
            }

            //发送完成后显示正常邮件已发送
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                postButton.Content = ResourceUtility.LoadString(StringResource.MailConfig_View_Click_SendMail);

                // On a send error the message and inner exception are logged and the window stays
                // open so the user can retry.
                if (e.Error != null)
                {
                    NLogger.LogSysError(e.Error.Message + e.Error.InnerException, @"客户端发邮件错误");
                    HsMessageBox.Show(ResourceUtility.LoadString(StringResource.MailConfig_View_Click_Hint_SendMailFaild), ResourceUtility.LoadString(StringResource.MailConfig_View_Click_Prompt), MessageBoxButton.OK);
                    return;
                }
                if (MessageBoxResult.OK.Equals(HsMessageBox.Show(ResourceUtility.LoadString(StringResource.MailConfig_View_Click_SendMailSuccess), ResourceUtility.LoadString(StringResource.MailConfig_View_Click_Prompt), MessageBoxButton.OK)))
                {
                    curWindow.Hide();
                    if (curWindow.Owner != null)
                    {
                        curWindow.Owner.Activate();
                    }
                }
            }));

            //处理生成的数据包
            System.IO.File.Delete(@"//Logs//" + Mt.Business.Core.Services.ClientService.GetInstance().CurUserMgrBase.MainAccountID + @"//log//log.zip");
        }

        /// <summary>
        /// Hides instead of closing, so the same window and view model can be shown again.
        /// </summary>
        public ICommand ViewClose
        {
            get { return new RelayCommand(() => curWindow.Hide()); }
        }


        /// <summary>
        /// Each call builds a fresh command that reloads LogBuff from the logger's buffer, the same
        /// as window activation does.
        /// </summary>
        public ICommand RefreshCommand()
        {
            return new RelayCommand(() => this.LogBuff = NLogger.LogBuffer);
        }

        public ObservableCollection<string> LogBuff
        {
            get { return GetValue(() => LogBuff); }
            set { SetValue(() => LogBuff, value); }
        }       


        public ICommand CleanLogCommand
        {
            get
            {
                // The clicked button arrives as the command parameter, and its caption serves as
                // the in-progress marker.
                return new RelayCommand<object>(obj =>
                {
                    HsButton button = obj as HsButton;
                    string btnText = ResourceUtility.LoadString(StringResource.MailConfig_CleanLog_Clean);
                    // A null parameter is ignored, and so is a click while the caption already
                    // shows the clean text, which means a cleanup is still running.
                    if (button == null || button.Content == btnText)
                    {
                        return;
                    }
                    button.Content = btnText;

                    // File deletion runs on a task so the UI thread stays free, and Invoke brings
                    // the caption change back to the dispatcher.
                    Task.Factory.StartNew(() =>
                    {
                        string logDir = @"logs";

                        // The cutoff is midnight seven days ago: run on day 10, it gives day 3 at
                        // 00:00. FileUtility decides which files to remove relative to it.
                        DateTime deletetime = DateTime.Now.Date.AddDays(-7);
                        FileUtility.DeleteFiles(logDir, deletetime);

                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            if (button != null)
                            {
                                button.Content = ResourceUtility.LoadString(StringResource.MailConfig_CleanLog_Hint_CleanSuccess);
                            }
                        }));
                    });
                });
            }
        }

        public ICommand PostLogCommand
        {
            get
            {
                return new RelayCommand<object>(obj =>
                {
                    // Stored in the field so the completion handler can reset this button's
                    // caption later.
                    postButton = obj as HsButton;
                    string btnText = ResourceUtility.LoadString(StringResource.MailConfig_View_Click_Prompt_Wait);

                    if (postButton == null)
                    {
                        return;
                    }


                    // The wait caption marks a send in progress, so a second click returns here.
                    if (postButton.Content == btnText)
                    {
                        return;
                    }
                    postButton.Content = btnText;

                    MailSender senderInfo = ConfigManager.GetInstance().MailConfig.Sender;
                    List<string> recvicerLst = ConfigManager.GetInstance().MailConfig.RecvicerLst;



                    // When no sender or recipients are configured, the command puts the button's
                    // text back and returns silently.
                    if (senderInfo == null || recvicerLst == null || recvicerLst.Count == 0)
                    {
                        postButton.Content = ResourceUtility.LoadString(StringResource.MailConfig_View_Click_SendMail);
                        return;
                    }

                    string name = senderInfo.MailAccount; //用户名
                    string pwd = senderInfo.MailPassword;              //授权码
                    ObservableCollection<ServerConfig> serverConfigs = ConfigManager.GetInstance().ServerXmlConfig.TradeServer;
                    List<UserBase> lst = ClientService.GetInstance().GetAllUsers();
                    StringBuilder builder = new StringBuilder();
                    StringBuilder contentbuilder = new StringBuilder();
                    builder.Append("MT5Demo");
                    contentbuilder.Append("用户信息： ");
                    // For each user, the subject gets the account ID and then the matching trade
                    // server's name, with no separators. The body gets the account, server name
                    // and IP. A user whose ServerKey matches no server adds only its account ID.
                    foreach (UserBase item in lst)
                    {
                        builder.Append(item.AccountID);
                        contentbuilder.Append(" 账户：");
                        contentbuilder.Append(item.AccountID);
                        contentbuilder.Append(" ");
                        contentbuilder.Append(" 服务器");
                        ServerConfig server = serverConfigs.FirstOrDefault(p => p.ServerKey == item.ServerKey);
                        if (server != null)
                        {
                            builder.Append(server.Name);
                            contentbuilder.Append(server.Name);
                            contentbuilder.Append(server.IP);
                        }
                        contentbuilder.Append(" ");
                    }
                    msg = new MailMessage();
                    //发件箱
                    System.Net.Mail.MailAddress smtpMail = new System.Net.Mail.MailAddress(senderInfo.MailAccount);//发件的邮箱地址

                    msg.From = smtpMail;//发信人邮箱地址
                    // The first configured recipient goes to To and the rest to CC. With three
                    // addresses, index 0 is To and indexes 1 and 2 are CC.
                    msg.To.Add(recvicerLst.First());
                    for (int i = 1; i < recvicerLst.Count; i++)
                    {
                        //收件箱
                        msg.CC.Add(recvicerLst[i]);
                    }

                    msg.Subject = builder.ToString(); //主题
                    msg.Body = contentbuilder.ToString();

                    // The look-back start is yesterday at midnight, but Friday at midnight when
                    // run on Monday (-3) or Sunday (-2). For example, a Monday run collects files
                    // created since Friday 00:00.
                    int offset = -1;
                    if (DateTime.Now.DayOfWeek == DayOfWeek.Monday)
                    {
                        offset = -3;//周一 往前三天
                    }
                    else if (DateTime.Now.DayOfWeek
                        == DayOfWeek.Sunday)
                    {
                        offset = -2;//周天往前推两天
                    }
                    DateTime time4Lastday = DateTime.Now.Date.AddDays(offset);

                    List<FileInfo> fileInfoLst = new List<FileInfo>();
                    // Per-account folders contribute every file, while shared folders contribute
                    // only *.mt5 files. A missing folder just contributes nothing.
                    fileInfoLst.AddRange(GetRecentFiles("logs", time4Lastday));//logs
                    fileInfoLst.AddRange(GetRecentFiles("Errlog", time4Lastday)); //Errlog


                    fileInfoLst.AddRange(GetRecentSharedFiles("SqlFile", time4Lastday));
                    fileInfoLst.AddRange(GetRecentSharedFiles("Temp", time4Lastday));
                    fileInfoLst.AddRange(GetRecentSharedFiles("ReportData", time4Lastday));

                    // 压缩文件 成功发错误报告
                    string zipfile = @"//Logs//" + Mt.Business.Core.Services.ClientService.GetInstance().CurUserMgrBase.MainAccountID + @"//log//log.zip";
                    // The completion handler deletes this same path, so the two path strings must
                    // stay identical.
                    Mt.Common.Utilities.FileUtility.ZipFiles(fileInfoLst, zipfile);
                    msg.Attachments.Add(new System.Net.Mail.Attachment(zipfile));//附件 


                    // SSL is enabled, and the credentials come from the configured account and
                    // password.
                    SmtpClient client = new SmtpClient(senderInfo.Host, senderInfo.Port);
                    client.Credentials = new NetworkCredential(name, pwd);
                    client.EnableSsl = true;
                    // Exceptions thrown while starting the send are caught here. Errors during
                    // transmission arrive instead through e.Error in client_SendCompleted.
                    try
                    {
                        //发送  
                        client.SendAsync(msg, null);

                        client.SendCompleted += new SendCompletedEventHandler(client_SendCompleted);
                    }
                    catch (Exception ex)
                    {
                        NLogger.LogSysError(ex, "客户端发邮件错误");
                        // The caption ends on the normal send text, so the button can be used
                        // again.
                        postButton.Content = ResourceUtility.LoadString(StringResource.MailConfig_View_Click_Hint_SendMailFaild);                    
                        postButton.Content = ResourceUtility.LoadString(StringResource.MailConfig_View_Click_SendMail);

                        HsMessageBox.Show(ResourceUtility.LoadString(StringResource.MailConfig_View_Click_Hint_SendMailFaild), ResourceUtility.LoadString(StringResource.MailConfig_View_Click_Prompt), MessageBoxButton.OK);
                    }
                });
            }
        }

        /// <summary>
        /// Returns files directly under the account's subfolder that were created on or after
        /// BeginData. Any exception, such as a missing folder, yields an empty list.
        /// </summary>
        public List<FileInfo> GetRecentFiles(string subpath, DateTime BeginData)
        {
            string Logpath = @"//Logs//" + Mt.Business.Core.Services.ClientService.GetInstance().CurUserMgrBase.MainAccountID + @"//" + subpath;

            List<FileInfo> files = new List<FileInfo>();
            try
            {
                DirectoryInfo dir = new DirectoryInfo(Logpath);
                FileInfo[] alist = dir.GetFiles();
                if (alist != null)
                {
                    files = alist.Where(p => p.CreationTime >= BeginData).ToList();
                }
            }
            catch
            {
            }

            return files;
        }


        /// <summary>
        /// Works like GetRecentFiles, but looks under a folder shared by all accounts and takes
        /// only *.mt5 files.
        /// </summary>
        public List<FileInfo> GetRecentSharedFiles(string filepath, DateTime BeginData)
        {
            string Logpath = @"//Logs//" + filepath;

            List<FileInfo> files = new List<FileInfo>();
            try
            {
                DirectoryInfo dir = new DirectoryInfo(Logpath);
                FileInfo[] alist = dir.GetFiles("*.mt5");
                if (alist != null)
                {
                    files = alist.Where(p => p.CreationTime >= BeginData).ToList();
                }
            }
            catch
            {
            }

            return files;
        }
    }
}
