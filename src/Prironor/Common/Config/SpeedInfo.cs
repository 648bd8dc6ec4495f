using System.ComponentModel;

namespace Prironor.Common.Config
{
    /// <summary>One server in the speed test. The test threads update it, so it raises change notifications.</summary>
    public class SpeedInfo : INotifyPropertyChanged
    {
        private string statue;
        private string speed;
        private int color;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>The ServerKey of the server.</summary>
        public string key { get; set; }

        public string Name { get; set; }

        public string IP { get; set; }

        public string Statue
        {
            get { return statue; }
            set { statue = value; OnPropertyChanged("Statue"); }
        }

        public string Speed
        {
            get { return speed; }
            set { speed = value; OnPropertyChanged("Speed"); }
        }

        /// <summary>1: not connected, 2: connected.</summary>
        public int Color
        {
            get { return color; }
            set { color = value; OnPropertyChanged("Color"); }
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
