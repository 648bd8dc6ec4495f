/*
 * Lets the user edit the action-order warning rows in a data grid and write them back to the
 * shared configuration. The constructor fills ConfigInfos with a Clone() of each stored row. It
 * then builds the exchange list from the market snapshot keys, with the "all" field placed first.
 * Each product or instrument combo box builds its list when it loads, from the exchange and
 * product of the grid's selected row. Picking a new exchange or product resets the level below it
 * to the "all" value. SaveConfig replaces the stored list with the grid's rows and saves it, and
 * ResetConfig loads the defaults instead.
 */
namespace Prironor.Main.View.Config
{
    using Prironor.Business.Core.Services;
    using Prironor.Common.Config;
    using Prironor.Common.Extend;
    using Prironor.DataModel.Hq.Rsponse;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// ActionOrderWarningConfigPage.xaml 的交互逻辑
    /// </summary>
    public partial class ActionOrderWarningConfigPage : UserControl, INotifyPropertyChanged
    {
        #region Fields
        /// <summary>
        /// Holds the text from GetCurrentAllField, which heads every exchange, product and
        /// instrument list and is the value lower levels are reset to.
        /// </summary>
        private string _all;
        public ObservableCollection<ActionOrderWarningInfo> _ConfigInfos;
        public List<string> _ExchangeNames;
        #endregion Fields

        public ActionOrderWarningConfigPage()
        {
            this.InitializeComponent();

            //1.获取预警配置信息
            var cfgs = ConfigManager.GetInstance().ActionOrderWarningConfig.ActionOrderWarningConfigInfos;
            this.ConfigInfos = new ObservableCollection<ActionOrderWarningInfo>();
            foreach (var cfg in cfgs)
            {
                // The grid is bound to the Clone() results of the stored rows, and the config's
                // own list is only replaced when SaveConfig runs.
                this.ConfigInfos.Add(cfg.Clone() as ActionOrderWarningInfo);
            }
            this.dataGrid.ItemsSource = this.ConfigInfos;

            //2.获取交易所列表
            ConcurrentDictionary<string, ObservableCollection<RspQryHQSnapshot>> market = PublicDataService.GetInstance().Market;

            this.ExchangeNames = new List<string>();
            foreach (var item in market.Keys)
            {
                // Two market keys are skipped, and every other key is turned into its abbreviated
                // exchange name.
                if (item != "UserComb" && item != "combcode")
                {
                    var exchangeType = ExchangeConvert.GetExchangeTypeAbbrName(item);
                    this.ExchangeNames.Add(exchangeType);
                }
            }
            this._all = ConfigManager.GetInstance().GetCurrentAllField();
            this.ExchangeNames.Insert(0, this._all);

            // Binding to the page itself lets the XAML reach ConfigInfos and ExchangeNames
            // directly.
            this.DataContext = this;
        }


        #region Properties
        public ObservableCollection<ActionOrderWarningInfo> ConfigInfos
        {
            get { return _ConfigInfos; }
            set
            {
                _ConfigInfos = value;
                // ResetConfig replaces the whole collection, so this notification lets bindings on
                // ConfigInfos pick up the new instance.
                this.RaisePropertyChanged("ConfigInfos");
            }
        }

        public List<string> ExchangeNames
        {
            get { return _ExchangeNames; }
            set
            {
                _ExchangeNames = value;
            }
        }

        /// <summary>
        /// Returns the distinct HqTypeCode values of the exchange's snapshots with the "all" field
        /// first, so codes A, A and B give [all, A, B]. A null or unknown exchange gives a list
        /// holding only the "all" field.
        /// </summary>
        public List<string> GetProductIDs(string exchangeID)
        {
            var productIDs = new List<string>();
            if (exchangeID != null && PublicDataService.GetInstance().Market.ContainsKey(exchangeID))
            {
                productIDs = PublicDataService.GetInstance().Market[exchangeID].GroupBy(p => p.HqTypeCode).Select(p => p.Key).ToList();
            }
            productIDs.Insert(0, this._all);
            return productIDs;
        }

        /// <summary>
        /// Works one level below GetProductIDs and returns the distinct Code values of the
        /// snapshots whose HqTypeCode equals productID, with "all" first. When productID is the
        /// "all" text, only snapshots whose type code equals that text match.
        /// </summary>
        public List<string> GetInstrumentIDs(string exchangeID, string productID)
        {
            var instrumentIDs = new List<string>();
            if (exchangeID != null && PublicDataService.GetInstance().Market.ContainsKey(exchangeID))
            {
                //取产品下所有的合约
                instrumentIDs = PublicDataService.GetInstance().Market[exchangeID].Where(p => p.HqTypeCode == productID).GroupBy(p => p.Code).Select(p => p.Key).ToList();
            }
            instrumentIDs.Insert(0, this._all);
            return instrumentIDs;
        }

        #endregion

        #region Methods

        public void SaveConfig()
        {
            // Builds a new list from the collection, so the stored config and the grid hold
            // separate lists that share the same row objects. It then asks ConfigManager to save
            // that config type.
            ConfigManager.GetInstance().ActionOrderWarningConfig.ActionOrderWarningConfigInfos = new List<ActionOrderWarningInfo>(ConfigInfos);
            ConfigManager.GetInstance().Save<ActionOrderWarningConfig>();
        }

        public void ResetConfig()
        {
            this.ConfigInfos = ConfigManager.GetInstance().ActionOrderWarningConfig.GetDefaultActionOrderWarningConfig();
            // ItemsSource was assigned in code rather than bound, so it must be set again to show
            // the new collection.
            this.dataGrid.ItemsSource = this.ConfigInfos;
            this.DataContext = this;
        }

        #endregion

        #region 属性更改通知
        public event PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region Event
        private void AddRow_Click(object sender, RoutedEventArgs e)
        {
            var newItem = new ActionOrderWarningInfo();
            this.ConfigInfos.Add(newItem);
            // Selecting the new row makes it the row the combo handlers read from, and scrolling
            // to the end brings it into view because Add appends it last.
            this.dataGrid.SelectedItem = newItem;

            this.dataGrid.GetScrollViewer().ScrollToEnd();
        }

        private void DelRow_Click(object sender, RoutedEventArgs e)
        {
            var item = this.dataGrid.SelectedItem as ActionOrderWarningInfo;
            var index = this.ConfigInfos.IndexOf(item);
            // Nothing happens when no row is selected or the row isn't in the collection.
            if (index < 0)
            {
                return;
            }
            // Selection moves before the row is removed. It clears when this is the only row, goes
            // back one when the row is last, and otherwise goes forward one. With three rows,
            // deleting index 2 or index 0 both select index 1.
            if (this.ConfigInfos.Count == 1)
            {
                this.dataGrid.SelectedItem = null;
                this.dataGrid.SelectedIndex = -1;
            }
            else if (this.ConfigInfos.Count - 1 == index)
            {
                this.dataGrid.SelectedItem = this.ConfigInfos.ElementAt(index - 1);
                this.dataGrid.SelectedIndex = index - 1;
            }
            else
            {
                this.dataGrid.SelectedItem = this.ConfigInfos.ElementAt(index + 1);
                this.dataGrid.SelectedIndex = index + 1;
            }

            this.ConfigInfos.Remove(item);
        }

        private void ExchangeNameSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var curItem = this.dataGrid.SelectedItem as ActionOrderWarningInfo;

            // Acts only when a row is selected and a value was picked, and it derives ExchangeID
            // from the newly bound ExchangeName. The product goes back to "all" only when a
            // specific exchange replaces an earlier value, not on the first selection.
            if (curItem != null && e.AddedItems.Count != 0)//切换时
            {
                curItem.ExchangeID = ExchangeConvert.GetExchangeTypeByExchangeName(curItem.ExchangeName);
                if (curItem.ExchangeID != this._all && e.RemovedItems.Count != 0)
                {
                    curItem.ProductID = this._all;
                }
            }
        }

        private void ProductIDLoaded(object sender, RoutedEventArgs e)
        {
            // A row must be selected when this editor loads, because its product list comes from
            // that row's exchange.
            var exchangeId = (this.dataGrid.SelectedItem as ActionOrderWarningInfo).ExchangeID;
            var productIDs = this.GetProductIDs(exchangeId);
            ComboBox curComboBox = sender as ComboBox;
            curComboBox.Items.Clear();
            foreach (var productID in productIDs)
            {
                curComboBox.Items.Add(productID);
            }
            // Reselects the entry that matches the combo's current text, or nothing if the text
            // isn't in the new list, then opens the dropdown at once.
            curComboBox.SelectedItem = productIDs.FirstOrDefault(p => p == curComboBox.Text);
            curComboBox.IsDropDownOpen = true;
        }

        private void ProductIDSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips the first selection, where nothing was removed, so loading a row's existing
            // product doesn't clear its instrument.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            var curItem = this.dataGrid.SelectedItem as ActionOrderWarningInfo;
            // Choosing a specific product resets the instrument to "all", while choosing "all"
            // leaves the instrument as it is.
            if (curItem.ProductID != this._all)
            {
                curItem.InstrumentID = this._all;
            }
        }

        private void InstrumentIDLoaded(object sender, RoutedEventArgs e)
        {
            var exchangeId = (this.dataGrid.SelectedItem as ActionOrderWarningInfo).ExchangeID;
            var productId = (this.dataGrid.SelectedItem as ActionOrderWarningInfo).ProductID;
            // The list comes from the selected row's current exchange and product, so a changed
            // product gives a fresh list the next time this editor loads.
            var instruments = this.GetInstrumentIDs(exchangeId, productId);
            ComboBox curComboBox = sender as ComboBox;
            curComboBox.Items.Clear();
            foreach (var instrument in instruments)
            {
                curComboBox.Items.Add(instrument);
            }
            curComboBox.SelectedItem = instruments.FirstOrDefault(p => p == curComboBox.Text);
            curComboBox.IsDropDownOpen = true;
        }
        #endregion
    }
}
