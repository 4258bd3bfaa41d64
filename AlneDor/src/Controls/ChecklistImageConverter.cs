/*
 * Maps a bool to the resource name "CheckboxChecked" or "CheckboxUnchecked", treating null as
 * unchecked.
 */
using System;
using Xamarin.Forms;

namespace AlneDor.Controls
{
	public class ChecklistImageConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (value == null)
			{
				return "CheckboxUnchecked";
			}
			else
			{
				return ((bool)value) ?
					"CheckboxChecked" : "CheckboxUnchecked";
			}
		}

		/// <summary>
		/// Always returns the unchecked name, whatever value comes back.
		/// </summary>
		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return "CheckboxUnchecked";
		} 
	}
}
