/*
 * A WPF binding converter that turns a colour string such as "#FF0000" into a SolidColorBrush
 * through ColorConverter. Null gives null, a non-string value throws, and ConvertBack is
 * unsupported, so it works only in one-way bindings.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace ObleRia.Helpers
{
    public class HexToSolidColorBrushValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return null;

            if (value is string)
                return new SolidColorBrush((Color)ColorConverter.ConvertFromString(value as string));

            throw new InvalidOperationException("Unsupported type [" + value.GetType().Name + "]");

        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
