using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using HSUCF.WPF.Controls;
using Prironor.Common.Config;
using Prironor.Common.Utilities;
using Prironor.DataModel.Interface;

namespace Prironor.Main.View
{
    /// <summary>
    /// The main window: a menu item for each screen, each opened by Ctrl and the key in its Tag,
    /// and the program and layout in use.
    /// </summary>
    public partial class MainWnd : HsWindow, IShortCutKeySpi
    {
        private readonly ShortCutKeyManager shortCutKeyManager = new ShortCutKeyManager();

        internal MainWnd(ProgramVersionMng versionMng)
        {
            InitializeComponent();
            Title = ResourceUtility.LoadString("strAppTitle") + " " + versionMng.GetProgramVersion();
            shortCutKeyManager.JoinUIElement(this);
            foreach (MenuItem item in mainMenu.Items.OfType<MenuItem>().SelectMany(x => x.Items.OfType<MenuItem>()))
            {
                var key = (Key)Enum.Parse(typeof(Key), (string)item.Tag);
                shortCutKeyManager.RegistHotKey(this, ModifierKeys.Control, key, item);
                item.InputGestureText = new KeyGesture(key, ModifierKeys.Control).GetDisplayStringForCulture(CultureInfo.CurrentCulture);
            }
            LoadMenusAndLayout();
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
            layoutInfo.Text = LangManager.IsChineseLang() ? program.Name + "  " + layout.Name : program.EnName + "  " + layout.EnName;
        }

        private void ShowDialogWindow(Window window)
        {
            window.Owner = this;
            window.ShowDialog();
        }

        private void ProgramView_Click(object sender, RoutedEventArgs e)
        {
            ShowDialogWindow(new ProgramView());
        }

        private void RiskConfigSet_Click(object sender, RoutedEventArgs e)
        {
            ShowDialogWindow(new RiskConfigSet());
        }

        private void HsWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (LogFileMng.GetInstance().NeedClear &&
                HsMessageBox.Show(this, ResourceUtility.LoadString("strClearLogTip"), ResourceUtility.LoadString("strPrompt"), MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                LogFileMng.GetInstance().Clear();
            }
        }
    }
}
