/*
 * Converts a bound bool to BoolEnum and back: true becomes BoolEnum.是 and false becomes
 * BoolEnum.否.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Prironor.Main.ViewModel
{
    public class ConfigConvert : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value is unboxed directly, so it must be a boxed bool; any other input throws.
            if ((bool)value)
                return BoolEnum.是;
            else
                return BoolEnum.否;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns true only for BoolEnum.是; every other member gives false.
            if ((BoolEnum)value == BoolEnum.是)
                return true;
            else
                return false;
        }
    }
}
