/*
 * Lets the user switch the application to another program and one of its layouts, both taken from
 * ProgramConfig. When the window loads, init fills Programs and selects the current program. That
 * selection fires ProgramList_SelectionChanged, which refills Layouts from the chosen program and
 * selects its current layout. Each list item pairs a Name used to match config entries with a
 * label chosen by LangManager's language check. The change button writes both selections back,
 * saves them and has the main window reload its menus and layout, unless an option-trade layout is
 * chosen without an Option user base.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using HSUCF.WPF.Controls;
using Prironor.Common.Utilities;
using System.ComponentModel;
using System.Collections.ObjectModel;
using Prironor.Common.Config;
using Prironor.Common.Public;
using Prironor.Business.Core.Services;
using Prironor.DataModel.Common;

namespace Prironor.Main.View
{
    /// <summary>
    /// ProgramView.xaml 的交互逻辑
    /// </summary>
    public partial class ProgramView : HsWindow, INotifyPropertyChanged
    {
        #region 变量定义核心函数
        private ObservableCollection<ProgramDisp> _Programs;

        /// <summary>
        /// Source for ProgramList; the setter raises PropertyChanged only when a different
        /// collection instance is assigned, which is what lets the new collection built in init
        /// reach the bound list.
        /// </summary>
        public ObservableCollection<ProgramDisp> Programs
        {
            get { return _Programs; }
            set
            {
                if (_Programs != value)
                {
                    _Programs = value;
                    OnPropertyChanged("Programs");
                }
            }
        }

        private ObservableCollection<LayoutDisp> _Layouts;

        /// <summary>
        /// Source for LayoutList; it is replaced once in init and afterwards cleared and refilled
        /// in place, so the binding sees item changes through the collection rather than through
        /// this setter.
        /// </summary>
        public ObservableCollection<LayoutDisp> Layouts
        {
            get { return _Layouts; }
            set
            {
                if (_Layouts != value)
                {
                    _Layouts = value;
                    OnPropertyChanged("Layouts");
                }
            }
        }
        private string _CurrInfo;

        /// <summary>
        /// Text showing the program and layout in use when the window opened, formatted as the two
        /// names separated by two spaces.
        /// </summary>
        public string CurrInfo
        {
            get { return _CurrInfo; }
            set 
            {
                if (_CurrInfo != value)
                {
                    _CurrInfo = value; OnPropertyChanged("CurrInfo");
                }
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string Name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(Name));
            }
        }
        public ProgramView()
        {
            InitializeComponent();
            // Binding to the window itself is what lets the XAML reach Programs, Layouts and
            // CurrInfo.
            DataContext = this;
        }
        #endregion

        #region 事件
        /// <summary>
        /// Rebuilds the layout list for the selected program and preselects that program's current
        /// layout; a null selection or a name not found in ProgramInfos leaves Layouts untouched.
        /// </summary>
        private void ProgramList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ProgramDisp pd = ProgramList.SelectedItem as ProgramDisp;
            if (pd != null)
            {
                // Matching uses the Name key, not the localized ProgramName, so it works in either
                // language.
                ProgramInfo pinfo = ConfigManager.GetInstance().ProgramConfig.ProgramInfos.FirstOrDefault(x => x.Name == pd.Name);
                if (pinfo != null)
                {
                    LayoutInfo curLy = pinfo.GetLayout();
                    Layouts.Clear();
                    pinfo.Layouts.ForEach(x => 
                    {
                        if(LangManager.IsChineseLang())
                            Layouts.Add(new LayoutDisp() { Name = x.Name, LayoutName = x.Name });
                        else
                            Layouts.Add(new LayoutDisp() { Name = x.Name, LayoutName = x.EnName });
                    });
                    // If the current layout has no matching entry, IndexOf(null) returns -1 and
                    // LayoutList ends with no selection.
                    LayoutDisp ly = Layouts.FirstOrDefault(x => x.Name == curLy.Name);
                    int index=Layouts.IndexOf(ly);
                    LayoutList.SelectedIndex=index;
                }
            }
        }

        private void LayoutList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
        #endregion

        #region 页面接口

        private void init()
        {
            // Layouts must exist before ProgramList.SelectedIndex is set below, because that
            // assignment runs ProgramList_SelectionChanged, which clears and fills Layouts.
            Layouts = new ObservableCollection<LayoutDisp>();
            Programs = new ObservableCollection<ProgramDisp>();
            ProgramInfo curPm= ConfigManager.GetInstance().ProgramConfig.GetCurrProgram();
            LayoutInfo curLayout = curPm.GetLayout();
            //setting current display
            if (LangManager.IsChineseLang())
                CurrInfo = string.Format("{0}  {1}", curPm.Name, curLayout.Name);
            else
                CurrInfo = string.Format("{0}  {1}", curPm.EnName, curLayout.EnName);
            //init program list and layout list
            ConfigManager.GetInstance().ProgramConfig.ProgramInfos.ForEach(x => 
            {
                // For example, in a non-Chinese language an entry with Name X and EnName Y gives a
                // row keyed X that displays Y.
                ProgramDisp pd = new ProgramDisp();
                pd.Name = x.Name;
                if (LangManager.IsChineseLang())
                    pd.ProgramName = x.Name;
                else
                    pd.ProgramName = x.EnName;
                Programs.Add(pd);
            });
            ProgramDisp prd = Programs.FirstOrDefault(x => x.Name == curPm.Name);
            int index=Programs.IndexOf(prd);
            // Setting the index fires the selection handler that loads the layouts; if the current
            // program has no row, the index is -1 and nothing is selected.
            ProgramList.SelectedIndex = index;
        }
        #endregion

        /// <summary>
        /// Disables the button while working and re-enables it in finally. Any exception, including
        /// one from a missing selection in either list, is logged and the window still closes; only
        /// the option-account refusal returns early and keeps it open.
        /// </summary>
        private void HsButton_Click(object sender, RoutedEventArgs e)
        {
            this.changeBtn.IsEnabled = false;
            try
            {
                // IsChecked is a nullable bool, so only an explicit true resets ProgramConfig and
                // SettingDataGridConfig; this happens before the account check below.
                if (this.isReset.IsChecked == true)
                {
                    ConfigManager.GetInstance().ResetDefault<ProgramConfig>();
                    ConfigManager.GetInstance().ResetDefault<SettingDataGridConfig>();
                }
                //switch program
                var prd = ProgramList.SelectedItem as ProgramDisp;
                var lyd = LayoutList.SelectedItem as LayoutDisp;
                //仿真账户检测
                if (ConfigManager.GetInstance().ProgramConfig.GetProgram(prd.Name).GetLayout(lyd.Name).FilePath == "DefaultOptionTrade" &&
                    ClientService.GetInstance().GetUserBaseByBusiType(BusiType.Option, "") == null)
                {
                    // This branch is taken when the chosen layout's FilePath is DefaultOptionTrade
                    // and no Option user base is returned; the message format gets the displayed
                    // program and layout names as its two arguments.
                    string message = string.Format(ResourceUtility.LoadString("strSceneSwitchTip"), prd.ProgramName, lyd.LayoutName);
                    HsMessageBox.Show(PBoxContext.MainWindow, message,
                        ResourceUtility.LoadString("strPrompt"), MessageBoxButton.OK);
                    changeBtn.IsEnabled = true;
                    return;
                }
                else
                {
                    // Records the choice by Name keys, persists ProgramConfig, then asks the main
                    // window to rebuild its menus and layout from it.
                    ConfigManager.GetInstance().ProgramConfig.SetCurrentUseProgram(prd.Name, lyd.Name);
                    ConfigManager.GetInstance().Save<ProgramConfig>(); 
                    (PBoxContext.MainWindow as MainWnd).LoadMenusAndLayout();
                }
            }
            catch (Exception ex)
            {
                Prironor.Log.NLogger.LogSysError(ex, "Program Change Clicked");
            }
            finally
            {
                this.changeBtn.IsEnabled = true;
            }
            // Reached after a switch or after a logged exception.
            Close();
        }

        private void HsWindow_Loaded(object sender, RoutedEventArgs e)
        {
            init();
        }

    }

    /// <summary>
    /// List row for one program: Name is the ProgramInfo key and ProgramName the displayed text;
    /// only ProgramName raises change notification.
    /// </summary>
    public class ProgramDisp : INotifyPropertyChanged
    {
        public string Name { get; set; }

        private string _ProgramName;

        public string ProgramName
        {
            get { return _ProgramName; }
            set
            {
                if (_ProgramName != value)
                {
                    _ProgramName = value; OnPropertyChanged("ProgramName");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string Name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(Name));
            }
        }
    }

    /// <summary>
    /// Same shape as ProgramDisp for a layout, with LayoutName as the displayed text.
    /// </summary>
    public class LayoutDisp : INotifyPropertyChanged
    {
        public string Name { get; set; }

        private string _LayoutName;

        public string LayoutName
        {
            get { return _LayoutName; }
            set
            {
                if (_LayoutName != value)
                {
                    _LayoutName = value; OnPropertyChanged("LayoutName");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string Name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(Name));
            }
        }
    }
}
