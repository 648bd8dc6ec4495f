/*
 * Backs a log window that shows the in-memory log buffer, deletes old log files, and mails recent
 * log files as a zip attachment. The window's Activated event and the ViewActived command both
 * refresh LogBuff from NLogger.LogBuffer. PostLogCommand builds a subject and body from the
 * logged-in accounts, collects recent files through GetAccountLogs and GetStrategyLogs, zips them
 * and starts an asynchronous send. Client_SendCompleted then disposes the client and message,
 * restores the button, reports the result and deletes the zip. The postButton and mailMessage
 * fields carry the command's objects over to that completion handler.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using HSUCF.WPF.Controls;
using HSUCF.WPF.Core;
using Prironor.Business.Core.Services;
using Prironor.Common.Config;
using Prironor.Common.Utilities;
using Prironor.DataModel.Common;
using Prironor.DataModel.Combine;
using Prironor.Log;
using System.IO;
using System.Net.Mail;
using System.Threading.Tasks;
using System.ComponentModel;
using System.Net;

namespace Prironor.Main.ViewModel
{
    internal class LogDetailVm : ViewModelBase
    {
        /// <summary>
        /// Hidden by ViewClose and after a successful send; its Activated event refreshes the
        /// buffer.
        /// </summary>
        private HsWindow window;
        /// <summary>
        /// 提交按钮
        /// </summary>
        private HsButton postButton;

        /// <summary>
        /// 邮件消息
        /// </summary>
        private MailMessage mailMessage;

        public LogDetailVm(HsWindow win)
        {
            window = win;
            // Each activation assigns the logger's current buffer collection, so the view always
            // binds to what NLogger holds at that moment.
            window.Activated += (a, b) => LogBuff = NLogger.LogBuffer;
        }

        public ICommand ViewActived
        {
            // A new command object is built on every get; it does the same refresh as the
            // Activated handler.
            get { return new RelayCommand(() => { LogBuff = NLogger.LogBuffer; }); }
        }

        public ICommand ViewClose
        {
            // Hiding rather than closing keeps this window and view model available to be shown
            // again.
            get { return new RelayCommand(() => { window.Hide(); }); }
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
                return new RelayCommand<object>(obj =>
                {
                    HsButton button = obj as HsButton;
                    string buttonStr = ResourceUtility.LoadString("strCleaning");
                    // The button caption doubles as a busy flag: while it reads the cleaning text
                    // a second click returns at once, and a parameter that is not an HsButton also
                    // returns.
                    if (button == null
                        || button.Content == buttonStr)
                    {
                        return;
                    }

                    if (button != null)
                    {
                        button.Content = buttonStr;
                    }

                    // Deletion runs on a worker task so the UI thread is not blocked; only the
                    // caption change is sent back through Dispatcher.Invoke.
                    Task.Factory.StartNew(() =>
                    {
                        string directoryPath = "Log";
                        // The cutoff is midnight seven days before today, e.g. run on the 10th it
                        // is the 3rd at 00:00.
                        DateTime beginDate = DateTime.Now.Date.AddDays(-7);
                        FileUtility.DeleteFiles(directoryPath, beginDate);
                        Application.Current.Dispatcher.Invoke(
                            new Action(() =>
                            {
                                if (button != null)
                                {
                                    // The cleaned caption differs from the cleaning caption, so
                                    // the guard above lets the command run again.
                                    button.Content = ResourceUtility.LoadString("strCleaned");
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
                    // Kept in a field because Client_SendCompleted resets this button's caption
                    // after the send finishes.
                    postButton = obj as HsButton;

                    string submit = ResourceUtility.LoadString("strMainSubmitting");
                    // Same caption guard as the clean command: while the submitting text shows,
                    // repeated clicks are ignored.
                    if (postButton == null
                        || postButton.Content == submit)
                    {
                        return;
                    }

                    postButton.Content = submit;

                    MailSender mailInfo = ConfigManager.GetInstance().MailConfig.Sender;
                    List<string> toMail = ConfigManager.GetInstance().MailConfig.RecvicerLst;
                    // Without a sender or at least one receiver nothing is sent, and the caption
                    // goes back to the submit-log text so the button is usable again.
                    if (mailInfo == null
                        || toMail == null
                        || toMail.Count == 0)
                    {
                        postButton.Content = ResourceUtility.LoadString("strMainSubmitLog");
                        return;
                    }

                    string mailAlias = mailInfo.MailAccount;
                    string mailPwd = mailInfo.MailPassword;

                    ObservableCollection<ServerConfig> trdServer = ConfigManager.GetInstance().ServerXmlConfig.TradeServer;
                    // Each account adds its ID to the subject and an account line plus a site line
                    // to the body.
                    List<UserBase> accounts = ClientService.GetInstance().GetAllUsers();

                    //组织发送内容
                    var mailSubject = new StringBuilder();
                    var mailBody = new StringBuilder();
                    mailSubject.Append("日志提交：");
                    mailBody.Append("日志提交:\r\n");
                    foreach (UserBase account in accounts)
                    {
                        mailSubject.Append(account.AccountID);
                        mailBody.Append("账户:");
                        mailBody.Append(account.AccountID);
                        mailBody.Append("\r\n");
                        mailBody.Append("站点:");

                        // Matched by ServerKey; with no match the site line stays empty and the
                        // subject gets only the account ID. Name and IP are appended with no
                        // separator.
                        ServerConfig server =
                            trdServer.FirstOrDefault(p => p.ServerKey == account.ServerKey);
                        if (server != null)
                        {
                            mailSubject.Append(server.Name);
                            mailBody.Append(server.Name);
                            mailBody.Append(server.IP);
                        }
                        mailBody.Append("\r\n");
                    }

                    try
                    {
                        mailMessage = new MailMessage();
                        var addressFrom = new MailAddress(mailInfo.MailAccount);
                        mailMessage.From = addressFrom;
                        // The first receiver goes in To and the rest in CC, e.g. three receivers
                        // give one To and two CC addresses.
                        mailMessage.To.Add(toMail.First());
                        for (int i = 1; i < toMail.Count; ++i)
                        {
                            mailMessage.CC.Add(toMail[i]);
                        }
                        mailMessage.Subject = mailSubject.ToString();
                        mailMessage.Body = mailBody.ToString();
                        // Look-back start: normally yesterday, but Monday goes back 3 days and
                        // Sunday 2, so both reach Friday 00:00; Saturday uses -1 and also reaches
                        // Friday.
                        int beginDay = -1;
                        if (DateTime.Now.DayOfWeek == DayOfWeek.Monday)
                        {
                            beginDay = -3;
                        }
                        else if (DateTime.Now.DayOfWeek == DayOfWeek.Sunday)
                        {
                            beginDay = -2;
                        }

                        DateTime beginDate = DateTime.Now.Date.AddDays(beginDay);
                        var files = new List<FileInfo>();
                        // Account folders sit under Log\<main account ID>\, strategy folders
                        // directly under Log; a missing folder contributes no files rather than
                        // failing.
                        files.AddRange(GetAccountLogs("LogBusi", beginDate));
                        files.AddRange(GetAccountLogs("LogSys", beginDate));
                        files.AddRange(GetStrategyLogs("Cmd", beginDate));
                        files.AddRange(GetStrategyLogs("Calc", beginDate));
                        files.AddRange(GetStrategyLogs("Wrapper", beginDate));

                        // Named after the main account ID; Client_SendCompleted rebuilds this same
                        // path to delete the file.
                        string zipFile = "Log\\" + ClientService.GetInstance().CurUserMgrBase.MainAccountID + ".zip";
                        FileUtility.ZipFiles(files, zipFile);
                        mailMessage.Attachments.Add(new Attachment(zipFile));

                        var smtp = new SmtpClient(mailInfo.Host, mailInfo.Port);
                        smtp.Credentials = new NetworkCredential(mailAlias, mailPwd);
                        smtp.EnableSsl = true; //设置是否为ssl加密连接
                        // SendAsync returns immediately, so the caption stays at the submitting
                        // text until the completion handler resets it.
                        smtp.SendAsync(mailMessage, null);
                        //发送邮件完成时转到Client_SendCompleted()方法处理
                        smtp.SendCompleted += Client_SendCompleted;
                    }
                    catch (Exception ex)
                    {
                        // Any failure while building the message, zipping or starting the send is
                        // logged, the caption is reset and a failure box is shown.
                        NLogger.LogSysError(ex, "PostLogCommand");
                        postButton.Content = ResourceUtility.LoadString("strMainSubmitFailed");
                        postButton.Content = ResourceUtility.LoadString("strMainSubmitLog");

                        HsMessageBox.Show(ResourceUtility.LoadString("strMainSubmitFailed"),
                                          ResourceUtility.LoadString("strPrompt"), MessageBoxButton.OK);
                    }
                });
            }
        }

        /// <summary>
        /// Runs when the asynchronous send ends; it disposes the client and message first, then
        /// queues the UI work with BeginInvoke instead of waiting for it.
        /// </summary>
        private void Client_SendCompleted(object sender, AsyncCompletedEventArgs e)
        {
            var client = sender as SmtpClient;
            if (client != null)
            {
                client.Dispose();
            }
            if (mailMessage != null)
            {
                mailMessage.Dispose();
            }

            Application.Current.Dispatcher.BeginInvoke(
                new Action(() =>
                {
                    //还原提交按钮
                    postButton.Content = ResourceUtility.LoadString("strMainSubmitLog");

                    // On error the message and inner exception are logged, a failure box is shown,
                    // and the window stays open.
                    if (e.Error != null)
                    {
                        NLogger.LogSysError(e.Error.Message + e.Error.InnerException, "PostLogCommand");

                        HsMessageBox.Show(ResourceUtility.LoadString("strMainSubmitFailed"),
                                          ResourceUtility.LoadString("strPrompt"), MessageBoxButton.OK);
                        return;
                    }
                    // The window is hidden, and its owner activated, only if the success box
                    // returns OK.
                    if (MessageBoxResult.OK.Equals(HsMessageBox.Show(ResourceUtility.LoadString("strMainSubmitSucceed"),
                                          ResourceUtility.LoadString("strPrompt"), MessageBoxButton.OK)))
                    {
                        window.Hide();
                        if (window.Owner != null)
                        {
                            window.Owner.Activate();
                        }
                    }
                }));

            // The zip path is rebuilt from the current main account ID; deletion happens right
            // after the UI work is queued, whether the send succeeded or not.
            string zipFile = "Log\\" + ClientService.GetInstance().CurUserMgrBase.MainAccountID + ".zip";
            File.Delete(zipFile);
        }

        /// <summary>
        /// 获得账户对应的日志
        /// </summary>
        public List<FileInfo> GetAccountLogs(string folder, DateTime beginDate)
        {
            // Every file in Log\<main account ID>\<folder> is considered, with no name pattern,
            // unlike GetStrategyLogs which takes only *.log files.
            string logPath = "Log\\" + ClientService.GetInstance().CurUserMgrBase.MainAccountID + "\\" + folder;
            var returnList = new List<FileInfo>();
            try
            {
                FileInfo[] files = new DirectoryInfo(logPath).GetFiles();
                if (files != null)
                {
                    // Filtering uses CreationTime, so a file created before beginDate is left out
                    // even if it was written to later.
                    returnList = files.Where(p => p.CreationTime >= beginDate).ToList();
                }
            }
            catch (Exception)
            {
            }
            // Empty when the folder is missing or unreadable, because the exception is swallowed
            // above.
            return returnList;
        }

        /// <summary>
        /// 获得策略对应的日志
        /// </summary>
        public List<FileInfo> GetStrategyLogs(string folder, DateTime beginDate)
        {
            // A shared Log\<folder> path, not split by account.
            string logPath = "Log\\" + folder;
            var returnList = new List<FileInfo>();
            try
            {
                FileInfo[] files = new DirectoryInfo(logPath).GetFiles("*.log");
                if (files != null)
                {
                    returnList = files.Where(p => p.CreationTime >= beginDate).ToList();
                }
            }
            catch (Exception)
            {
            }
            return returnList;
        }
    }
}
