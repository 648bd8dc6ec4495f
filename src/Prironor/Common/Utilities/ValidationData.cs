using System.ComponentModel;

namespace Prironor.Common.Utilities
{
    /// <summary>A view model base that raises property change notifications by name.</summary>
    public class ValidationData : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChange(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
