/*
 * Holds one certificate row with device ID, certificate text, certificate ID and operator ID, each
 * a string property that raises PropertyChanged only when its value changes, so bound views
 * refresh field by field.
 */
using System.ComponentModel;

namespace Prironor.Main.ViewModel
{
    public class GmCertInfo : INotifyPropertyChanged
    {
        private string _DeviceID;
        private string _CertInfo;
        private string _CertID;
        private string _OperatorID;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Public, so code outside the class can raise a change for any property name; a null or
        /// empty name tells WPF that all properties changed.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public string DeviceID
        {
            get { return _DeviceID; }
            set
            {
                // String equality compares contents, so assigning an equal string raises nothing.
                if (value != _DeviceID)
                {
                    _DeviceID = value;
                    RaisePropertyChanged("DeviceID");
                }
            }

        }

        public string CertInfo
        {
            get { return _CertInfo; }
            set
            {
                if (value != _CertInfo)
                {
                    _CertInfo = value;
                    RaisePropertyChanged("CertInfo");
                }
            }
        }

        public string CertID
        {
            get { return _CertID; }
            set
            {
                if (value != _CertID)
                {
                    _CertID = value;
                    RaisePropertyChanged("CertID");
                }
            }
        }

        public string OperatorID
        {
            get { return _OperatorID; }
            set
            {
                if (value != _OperatorID)
                {
                    _OperatorID = value;
                    RaisePropertyChanged("OperatorID");
                }
            }
        }
    }
}
