/*
 * Builds one tab for each settings page, each titled from the language texts. Most pages share one
 * ConfigWndVm, which is also the window's DataContext. Only the order-warning page and the
 * hold-shortcuts page are kept in fields, because Reset and OK act on just those two.
 */
using System.Windows;
using System.Windows.Controls;
using HSUCF.WPF.Controls;
using Prironor.Common.Utilities;
using Prironor.Main.View.Config;
using Prironor.Main.ViewModel;

namespace Prironor.Main.View
{
    /// <summary>
    /// The settings window: one tab a page. OK saves the pages that keep settings and closes;
    /// reset puts their defaults back, to be saved by OK.
    /// </summary>
    public partial class ConfigWnd : HsWindow
    {
        private readonly ActionOrderWarningConfigPage actionOrderWarningPage = new ActionOrderWarningConfigPage();
        private readonly HoldShortcutsPage holdShortcutsPage;

        public ConfigWnd()
        {
            InitializeComponent();
            var vm = new ConfigWndVm();
            DataContext = vm;
            // Created here rather than at the field because the page needs the view model, which
            // exists only after it is constructed above.
            holdShortcutsPage = new HoldShortcutsPage(vm);
            AddPage("strFundWarning", new ActionFundWarnningConfigPage(vm));
            AddPage("strOrderWarning", actionOrderWarningPage);
            AddPage("strClientComm", new ClientCommPage(vm));
            AddPage("strHoldShortcuts", holdShortcutsPage);
            AddPage("strMouseShortcuts", new MouseShortcutsPage(vm));
            AddPage("strOtherSettings", new OtherSettingsPage(vm));
            // This page alone is placed inside a Frame before it goes into its tab.
            AddPage("strTrackConfig", new Frame { Content = new TrackConfigPage(vm) });
        }

        private void AddPage(string titleKey, object page)
        {
            tabs.Items.Add(new TabItem { Header = ResourceUtility.LoadString(titleKey), Content = page });
        }

        private void Reset_Click(object sender, RoutedEventArgs e)
        {
            // Reset changes the pages only; nothing is written until OK saves.
            actionOrderWarningPage.ResetConfig();
            holdShortcutsPage.ResetConfig();
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            // Saving happens before Close, so closing any other way discards unsaved changes.
            actionOrderWarningPage.SaveConfig();
            holdShortcutsPage.SaveConfig();
            Close();
        }
    }
}
