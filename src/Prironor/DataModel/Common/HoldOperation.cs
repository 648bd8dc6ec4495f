/*
 * A bindable shortcut setting for opening or closing part of a position. Each setter stores the
 * value and raises PropertyChanged with the property's name. Clone gives a detached copy.
 */
using System;
using System.ComponentModel;

namespace Prironor.DataModel.Common
{
    public enum HoldOperationMode
    {
        /// <summary>A share of the position.</summary>
        Percent,
        /// <summary>A number of lots.</summary>
        Volume
    }

    /// <summary>A shortcut key that opens or closes part of a position.</summary>
    public class HoldOperation : INotifyPropertyChanged, ICloneable
    {
        private string key;
        private int offset;
        private HoldOperationMode mode;
        private int value;
        private bool isChecked;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Key
        {
            get { return key; }
            set { key = value; OnPropertyChanged("Key"); }
        }

        /// <summary>0: open, 1: close.</summary>
        public int Offset
        {
            get { return offset; }
            set { offset = value; OnPropertyChanged("Offset"); }
        }

        public HoldOperationMode Mode
        {
            get { return mode; }
            set { mode = value; OnPropertyChanged("Mode"); }
        }

        public int Value
        {
            get { return value; }
            // this.value is needed because the setter's value parameter hides the field of the
            // same name.
            set { this.value = value; OnPropertyChanged("Value"); }
        }

        public bool IsChecked
        {
            get { return isChecked; }
            set { isChecked = value; OnPropertyChanged("IsChecked"); }
        }

        public object Clone()
        {
            var clone = (HoldOperation)MemberwiseClone();
            // MemberwiseClone also copies the event delegate. Clearing it stops the original's
            // listeners from hearing changes made to the clone.
            clone.PropertyChanged = null;
            return clone;
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
