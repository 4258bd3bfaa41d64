/*
 * Negates a bool in both directions, so it also serves two-way bindings; a null or non-bool value
 * throws when unboxed.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace AlneDor.Converters
{
    public class InverseBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)value;
        }
    }
}
