/*
 * Turns a value's text into a colour: text containing Constants.BlueIcon, such as "BlueTab", gives
 * a light blue, and anything else, including null, gives white. ConvertBack returns null.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace AlneDor.Converters
{
    public class ItemSelectedTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var name = value?.ToString();
            
            if (!string.IsNullOrEmpty(name) && name.Contains(Helpers.Constants.BlueIcon))
            {
                return Color.FromHex("#6ba5d9");
            }

            return Color.White;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
