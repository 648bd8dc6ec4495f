/*
 * Holds a connection's display text and state flag for UI binding, raising PropertyChanged only
 * when either value actually changes.
 */
using System.Windows;
using System.ComponentModel;

namespace Prironor.Main.Model
{
    public class ConnectUIInfo:INotifyPropertyChanged
    {
        private string connectInfo;

        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propertyName)
        {
            // Null when nothing has subscribed, so the event is skipped instead of throwing.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public string ConnectInfo
        {
            get { return connectInfo; }
            set
            {
                // String inequality compares contents, so assigning equal text raises no event.
                if (value != connectInfo)
                {
                    connectInfo = value;
                    RaisePropertyChanged("ConnectInfo");
                }
            }
        }


        private ConnectStateFlag connectState;

        public ConnectStateFlag ConnectState
        {
            get { return connectState; }
            set
            {
                // Same guard as ConnectInfo: re-assigning the current flag notifies nobody.
                if (value != connectState)
                {
                    connectState = value;
                    RaisePropertyChanged("ConnectState");
                }
            }
        }


    }
}
