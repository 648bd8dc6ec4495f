/*
 * Holds the order warning rules as a list that ConfigManager saves to XML. Each rule is an
 * observable, cloneable record of an exchange, a product and an instrument. The default is a
 * single rule whose four fields all hold the localized "all" text.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace Prironor.Common.Config
{
    /// <summary>The instruments whose orders are warned about.</summary>
    public class ActionOrderWarningConfig : IDefaultConfig
    {
        public List<ActionOrderWarningInfo> ActionOrderWarningConfigInfos { get; set; } = new List<ActionOrderWarningInfo>();

        /// <summary>One rule that takes in every instrument.</summary>
        public ObservableCollection<ActionOrderWarningInfo> GetDefaultActionOrderWarningConfig()
        {
            // The same resource text fills all four fields, so the default rule matches every
            // exchange, product and instrument.
            string all = ConfigManager.GetInstance().GetCurrentAllField();
            return new ObservableCollection<ActionOrderWarningInfo>
            {
                new ActionOrderWarningInfo { ExchangeID = all, ExchangeName = all, ProductID = all, InstrumentID = all }
            };
        }

        public void SetDefault()
        {
            // ConfigManager calls this only when no saved file is read, so the list is not doubled
            // by XML loading.
            ActionOrderWarningConfigInfos = GetDefaultActionOrderWarningConfig().ToList();
        }
    }

    /// <summary>An order warning rule: an exchange, a product of it and an instrument of that.</summary>
    public class ActionOrderWarningInfo : INotifyPropertyChanged, ICloneable
    {
        private string exchangeID;
        private string exchangeName;
        private string productID;
        private string instrumentID;

        public event PropertyChangedEventHandler PropertyChanged;

        public string ExchangeID
        {
            get { return exchangeID; }
            // Each setter raises PropertyChanged even when the value is unchanged.
            set { exchangeID = value; OnPropertyChanged("ExchangeID"); }
        }

        public string ExchangeName
        {
            get { return exchangeName; }
            set { exchangeName = value; OnPropertyChanged("ExchangeName"); }
        }

        public string ProductID
        {
            get { return productID; }
            set { productID = value; OnPropertyChanged("ProductID"); }
        }

        public string InstrumentID
        {
            get { return instrumentID; }
            set { instrumentID = value; OnPropertyChanged("InstrumentID"); }
        }

        public object Clone()
        {
            // MemberwiseClone copies the event's delegate too. Clearing it keeps edits to the
            // clone from notifying the original's subscribers.
            var clone = (ActionOrderWarningInfo)MemberwiseClone();
            clone.PropertyChanged = null;
            return clone;
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
