using System;
using System.Globalization;
using System.Windows.Data;

namespace Prironor.Main.ViewModel
{
    /// <summary>Binds an enum to a list's SelectedIndex: the member's value is the index.</summary>
    public class EnumIndexConvert : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return System.Convert.ToInt32(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Enum.ToObject(targetType, value);
        }
    }
}
