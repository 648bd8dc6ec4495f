// Stand-in for the HSUCF collection library (HSUCF.WPF.Common): an observable collection that also
// reports changes to the properties of its items.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace HSUCF.WPF.Common
{
    public class TrulyObservableCollection<T> : ObservableCollection<T> where T : INotifyPropertyChanged
    {
        /// <summary>Raised when the list changes or when an item's property changes.</summary>
        public event NotifyCollectionChangedEventHandler RealChanged;

        public TrulyObservableCollection()
        {
        }

        public TrulyObservableCollection(IEnumerable<T> items) : base(items)
        {
            foreach (T item in this)
            {
                item.PropertyChanged += ItemPropertyChanged;
            }
        }

        protected override void ClearItems()
        {
            foreach (T item in this)
            {
                item.PropertyChanged -= ItemPropertyChanged;
            }
            base.ClearItems();
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (T item in e.OldItems)
                {
                    item.PropertyChanged -= ItemPropertyChanged;
                }
            }
            if (e.NewItems != null)
            {
                foreach (T item in e.NewItems)
                {
                    item.PropertyChanged += ItemPropertyChanged;
                }
            }
            base.OnCollectionChanged(e);
            RealChanged?.Invoke(this, e);
        }

        private void ItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RealChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
