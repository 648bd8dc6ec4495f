/*
 * Lets the user edit hold shortcut operations in a grid that works on a separate collection filled
 * from ConfigManager's stored list. Any RealChanged event on that collection sets IsNeedRefresh,
 * and the row buttons add, delete and sort entries. Changing the offset combo clamps percent
 * values and clears IsChecked. SaveConfig writes back only when the flag is set, and ResetConfig
 * loads the defaults and sets the flag so the next save writes them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Prironor.Common.Config;
using Prironor.Common.Utilities;
using Prironor.DataModel.Common;
using Prironor.Log;
using HSUCF.WPF.Common;
using HSUCF.WPF.Controls;
using System.Windows.Controls;
using Prironor.Main.ViewModel;

namespace Prironor.Main.View.Config
{
    /// <summary>
    /// HoldShortcutsPage.xaml 的交互逻辑
    /// </summary>
    public partial class HoldShortcutsPage : UserControl
    {
        /// <summary>
        /// While this is false, SaveConfig writes nothing, so a page left untouched keeps the
        /// stored list as it is.
        /// </summary>
        public bool IsNeedRefresh { get; set; }

        private TrulyObservableCollection<HoldOperation> _holdOperations { get; set; }

        public HoldShortcutsPage(ConfigWndVm vm)
        {
            InitializeComponent();
            DataContext = vm;
            IsNeedRefresh = false;
            OCFlagNameList = new ObservableCollection<string>();
            OCFlagNameList.Add(ResourceUtility.LoadString("strOpenPositions"));
            OCFlagNameList.Add(ResourceUtility.LoadString("strClosePposition"));
            ModeNameList = new ObservableCollection<string>();
            ModeNameList.Add(ResourceUtility.LoadString("strPercent"));
            ModeNameList.Add(ResourceUtility.LoadString("strVolume"));
            HoldOperations = new TrulyObservableCollection<HoldOperation>();
            foreach (var op in ConfigManager.GetInstance().HoldShortcutsConfig.HoldOperations)
            {
                HoldOperations.Add(op.Clone() as HoldOperation);
            }
            // Removing the handler before adding it keeps a single subscription even if it was
            // already attached.
            HoldOperations.RealChanged -= this.HoldOperations_CollectionChanged;
            HoldOperations.RealChanged += this.HoldOperations_CollectionChanged;
            // The grid's DataContext is the page itself rather than the view model, so bindings in
            // the grid resolve against this page's public lists.
            dgShortcuts.DataContext = this;
            dgShortcuts.ItemsSource = HoldOperations;
        }

        void HoldOperations_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            IsNeedRefresh = true;
        }
        public ObservableCollection<string> OCFlagNameList { get; set; }
        public ObservableCollection<string> ModeNameList { get; set; }
        public TrulyObservableCollection<HoldOperation> HoldOperations { get; set; }
        public void SaveConfig()
        {
            // The handler is detached first so the IsChecked updates below cannot raise it again,
            // and it stays detached after the call.
            HoldOperations.RealChanged -= this.HoldOperations_CollectionChanged;
            try
            {
                if (IsNeedRefresh)
                {
                    var storedOperations = ConfigManager.GetInstance().HoldShortcutsConfig.HoldOperations;
                    foreach (var op in HoldOperations)
                    {
                        // Stored entries are matched by Key and Offset; of a duplicate pair the
                        // first is taken.
                        if (storedOperations.Any(opr => opr.Key == op.Key && opr.Offset == op.Offset))
                        {
                            // Any has already proved a match exists, so First cannot throw here; a
                            // row whose Key and Offset still match a stored entry gets that
                            // entry's IsChecked.
                            var storedOp = storedOperations.First(opr => opr.Key == op.Key && opr.Offset == op.Offset);
                            if (storedOp != null)
                            {
                                op.IsChecked = storedOp.IsChecked;
                            }
                        }
                    }
                    var ops = HoldOperations.ToList();
                    // Only Offset orders the stored list; rows with equal Offset keep their grid
                    // order because OrderBy is stable.
                    ConfigManager.GetInstance().HoldShortcutsConfig.HoldOperations = ops.OrderBy(op => op.Offset).ToList();
                    ConfigManager.GetInstance().Save<HoldShortcutsConfig>();
                }
            }
            catch (Exception e)
            {
                // Failures are logged as a warning and swallowed, so the caller is not told that
                // the save failed.
                NLogger.LogSysWarn("保存快捷操作失败:" + e.Message, "");
            }
        }

        public void ResetConfig()
        {
            // Setting the flag makes the next SaveConfig write the defaults even if no row is
            // edited afterwards.
            IsNeedRefresh = true;
            HoldOperations = new TrulyObservableCollection<HoldOperation>(ConfigManager.GetInstance().HoldShortcutsConfig.GetDefault());
            dgShortcuts.ItemsSource = HoldOperations;
        }

        private void AddRow_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var op = new HoldOperation();
            HoldOperations.Add(op);
            dgShortcuts.SelectedItem = op;
            dgShortcuts.GetScrollViewer().ScrollToEnd();

        }

        private void DelRow_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var op = dgShortcuts.SelectedItem as HoldOperation;
            if (op == null)
            {
                return;
            }
            // Selection moves before removal: one row clears it, the last row steps back one,
            // otherwise the next row is selected.
            var index = HoldOperations.IndexOf(op);
            if (HoldOperations.Count == 1)
            {
                dgShortcuts.SelectedItem = null;
                dgShortcuts.SelectedIndex = -1;
            }
            else
                if (HoldOperations.Count - 1 == index)
                {
                    // For example, with three rows and the third (index 2) selected, index 1
                    // becomes selected before the row is removed.
                    dgShortcuts.SelectedItem = HoldOperations.ElementAt(index - 1);
                    dgShortcuts.SelectedIndex = index - 1;
                }
                else
                {
                    dgShortcuts.SelectedItem = HoldOperations.ElementAt(index + 1);
                    dgShortcuts.SelectedIndex = index + 1;
                }

            HoldOperations.Remove(op);
        }

        private void comboOffset_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var op = dgShortcuts.SelectedItem as HoldOperation;
            if (op != null && op.Mode == HoldOperationMode.Percent)
            {
                // Only percent rows are clamped: a value of 150 becomes 100, while a volume of 150
                // is left unchanged.
                op.Value = Math.Min(op.Value, 100);//百分比最大数值只能1~100
            }
            if (op != null)
            {
                // SaveConfig later restores this flag from a stored entry with the same Key and
                // Offset, if one exists.
                op.IsChecked = false;
            }
        }

        private void SortRow_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var ops = HoldOperations.ToList();
            HoldOperations.Clear();

            // Each OrderBy re-sorts the whole sequence stably, so the last key applied is the
            // primary one: rows end up ordered by Offset, then Mode, then Value.
            ops.OrderBy(op => op.Value).OrderBy(op => op.Mode).OrderBy(op => op.Offset).ToList().ForEach(op => HoldOperations.Add(op));
        }
    }
}
