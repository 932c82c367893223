/*
 * Converter that negates bools and also serves as its own markup extension, so XAML can use it
 * inline without a resource entry.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALNONIX.Mobile.Shared.Helpers
{
	// {helpers:InverseBoolConverter}: binds a bool as its opposite.
	public class InverseBoolConverter : IValueConverter, IMarkupExtension
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Null or any non-bool counts as false and so becomes true; ConvertBack negates the
			// same way.
			return !(value as bool? ?? false);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return !(value as bool? ?? false);
		}

		public object ProvideValue(IServiceProvider serviceProvider)
		{
			return this;
		}
	}
}
