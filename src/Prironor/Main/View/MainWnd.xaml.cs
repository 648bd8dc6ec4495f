/*
 * Runs the main window. The constructor registers a Ctrl shortcut for every second-level menu
 * item, named by the item's Tag. It also shows the current program and layout, and binds the
 * account list and the connection state. When startup arguments call for it, sign-in starts at
 * once. Sign-in runs on a worker task, and its result is applied on the UI thread. Menu handlers
 * mostly open modal child windows owned by this window. The log and weak-password windows are
 * created once and reused.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Threading.Tasks;
using System.Windows.Input;
using HSUCF.WPF.Controls;
using Prironor.Business.Core.Services;
using Prironor.Common.Config;
using Prironor.Common.Utilities;
using Prironor.DataModel.Combine;
using Prironor.DataModel.Common;
using Prironor.DataModel.Interface;
using Prironor.Main.Model;
using Prironor.Main.StartUp;

namespace Prironor.Main.View
{
    /// <summary>
    /// The main window: a menu item for each screen, each opened by Ctrl and the key in its Tag,
    /// the signed-in accounts, the state of the sign-in and the program and layout in use.
    /// </summary>
    public partial class MainWnd : HsWindow, IShortCutKeySpi
    {
        private readonly ShortCutKeyManager shortCutKeyManager = new ShortCutKeyManager();
        private readonly ConnectUIInfo connectUIInfo = new ConnectUIInfo();
        private WeakPasswordChange weakPasswordChange;
        private LogDetailWnd logDetailWnd;

        /// <summary>The signed-in accounts, which the other screens are handed.</summary>
        public ObservableCollection<AccountInfo> Accounts { get; } = new ObservableCollection<AccountInfo>();

        internal MainWnd(ProgramVersionMng versionMng)
        {
            InitializeComponent();
            Title = ResourceUtility.LoadString("strAppTitle") + " " + versionMng.GetProgramVersion();
            shortCutKeyManager.JoinUIElement(this);
            // Only items one level below the top menu items get shortcuts; other entries are
            // skipped.
            foreach (MenuItem item in mainMenu.Items.OfType<MenuItem>().SelectMany(x => x.Items.OfType<MenuItem>()))
            {
                // The Tag must name a Key member, for example "P" gives Key.P. A missing or
                // unknown Tag throws, and the window is not built.
                var key = (Key)Enum.Parse(typeof(Key), (string)item.Tag);
                // The menu item itself is the parameter, handed back to OnShortCutKey so it can
                // raise the item's Click.
                shortCutKeyManager.RegistHotKey(this, ModifierKeys.Control, key, item);
                // Shows the shortcut beside the item in the current culture's wording, for example
                // Ctrl+P.
                item.InputGestureText = new KeyGesture(key, ModifierKeys.Control).GetDisplayStringForCulture(CultureInfo.CurrentCulture);
            }
            LoadMenusAndLayout();
            accountList.ItemsSource = Accounts;
            DataContext = connectUIInfo;
            // When this flag is set, the account and password held by StartUpHelper are signed in
            // without any user action.
            if (StartUpHelper.Instance.IsStartUpModeInvokered)
            {
                SignIn(StartUpHelper.Instance.cAccount, StartUpHelper.Instance.Psd);
            }
        }

        /// <summary>Signs the account in off the UI thread and shows how it went.</summary>
        private void SignIn(CAccount account, string password)
        {
            // The state is set to Connecting on the UI thread before the worker starts.
            connectUIInfo.ConnectInfo = ResourceUtility.LoadString("strConnecting");
            connectUIInfo.ConnectState = ConnectStateFlag.Connecting;
            // Login runs on the thread pool so the window stays responsive. The continuation goes
            // back through Dispatcher.Invoke because connectUIInfo and Accounts are bound to the
            // window.
            Task.Run(() => ClientService.GetInstance().Login(account, password)).ContinueWith(t => Dispatcher.Invoke(() =>
            {
                UserBase user = t.Result;
                // A null user counts as a failed sign-in: the state goes back to DisConnected and
                // no account is added.
                if (user == null)
                {
                    connectUIInfo.ConnectInfo = ResourceUtility.LoadString("strLoginFailed");
                    connectUIInfo.ConnectState = ConnectStateFlag.DisConnected;
                    return;
                }
                connectUIInfo.ConnectInfo = ResourceUtility.LoadString("strConnectSucceed");
                connectUIInfo.ConnectState = ConnectStateFlag.Connected;
                // The remark comes from the returned user, not from the CAccount passed in.
                Accounts.Add(new AccountInfo(account) { Remark = user.Remark });
                if (user.IsWeakPassword)
                {
                    // The window hides when it is closed, so one serves every sign-in.
                    weakPasswordChange = weakPasswordChange ?? new WeakPasswordChange();
                    // Hands over every signed-in account, the account's trade server and its
                    // session ID, so the change applies to this sign-in's session.
                    weakPasswordChange.SetAccountInfo(Accounts, account, TradeServerOf(account), account.Account, account.SessionID);
                    weakPasswordChange.Show();
                }
            }));
        }

        /// <summary>The trade server of the account, or the first one.</summary>
        private static ServerConfig TradeServerOf(CAccount account)
        {
            var servers = ConfigManager.GetInstance().ServerXmlConfig.TradeServer;
            // Matches by ServerKey and falls back to the first trade server; the result is null
            // when none are configured.
            return servers.FirstOrDefault(x => x.ServerKey == account?.ServerKey) ?? servers.FirstOrDefault();
        }

        public bool OnShortCutKey(ModifierKeys modifier, Key key, object param)
        {
            ((MenuItem)param).RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent));
            return true;
        }

        /// <summary>Shows the program and layout in use.</summary>
        public void LoadMenusAndLayout()
        {
            ProgramInfo program = ConfigManager.GetInstance().ProgramConfig.GetCurrProgram();
            LayoutInfo layout = program.GetLayout();
            // Uses the Chinese names when the shipped language starts with "zh", and the English
            // names otherwise.
            layoutInfo.Text = LangManager.IsChineseLang() ? program.Name + "  " + layout.Name : program.EnName + "  " + layout.EnName;
        }

        private bool? ShowDialogWindow(Window window)
        {
            // Setting Owner keeps the child window above the main window.
            window.Owner = this;
            return window.ShowDialog();
        }

        private void ProgramView_Click(object sender, RoutedEventArgs e)
        {
            ShowDialogWindow(new ProgramView());
        }

        private void RiskConfigSet_Click(object sender, RoutedEventArgs e)
        {
            ShowDialogWindow(new RiskConfigSet());
        }

        private void AccountRemark_Click(object sender, RoutedEventArgs e)
        {
            // Remarks are refreshed only when the dialog returns true.
            if (ShowDialogWindow(new AccountRemarkWnd()) == true)
            {
                foreach (AccountInfo info in Accounts)
                {
                    // An account not found among the service's users gets a null remark.
                    info.Remark = ClientService.GetInstance().GetAllUsers().FirstOrDefault(x => x.AccountID == info.Account)?.Remark;
                }
            }
        }

        private void PinCodeManage_Click(object sender, RoutedEventArgs e)
        {
            var window = new PinCodeManage();
            // With nobody signed in, account is null. The window then gets the first trade server
            // and a null account text.
            AccountInfo account = Accounts.FirstOrDefault();
            window.SetAccountInfo(Accounts, account, TradeServerOf(account), account?.Account);
            ShowDialogWindow(window);
        }

        private void LogDetail_Click(object sender, RoutedEventArgs e)
        {
            // The log window is created once and reused, since it hides instead of closing.
            logDetailWnd = logDetailWnd ?? new LogDetailWnd();
            logDetailWnd.Show();
            logDetailWnd.Activate();
        }

        private void Speed_Click(object sender, RoutedEventArgs e)
        {
            ShowDialogWindow(new SpeedWnd());
        }

        private void Config_Click(object sender, RoutedEventArgs e)
        {
            ShowDialogWindow(new ConfigWnd());
        }

        /// <summary>The readings shown are those of the signed-in operator, so someone must be signed in.</summary>
        private void MonitorStatus_Click(object sender, RoutedEventArgs e)
        {
            // Without a current user, a prompt is shown instead of the window.
            if (ClientService.GetInstance().CurUserBase == null)
            {
                HsMessageBox.Show(this, ResourceUtility.LoadString("strSignInFirst"), ResourceUtility.LoadString("strPrompt"), MessageBoxButton.OK);
                return;
            }
            ShowDialogWindow(new MonitorStatusWnd());
        }

        private void HsWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The user is asked only when the log manager reports logs to clear. The close goes
            // ahead whatever the answer.
            if (LogFileMng.GetInstance().NeedClear &&
                HsMessageBox.Show(this, ResourceUtility.LoadString("strClearLogTip"), ResourceUtility.LoadString("strPrompt"), MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                LogFileMng.GetInstance().Clear();
            }
        }
    }
}
