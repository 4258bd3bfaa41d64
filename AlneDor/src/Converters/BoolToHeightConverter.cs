/*
 * Converts an expanded flag into a height value: true becomes -1 and false becomes 0, and
 * ConvertBack swaps the pairing. A null or non-bool value throws on the cast.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace AlneDor.Converters
{
    public class BoolToHeightConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            //is expanded
            return (bool)value == true ? -1 : 0; //auto : 0
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (bool)value == true ? 0 : -1; //0 : auto
        }
    }
}
