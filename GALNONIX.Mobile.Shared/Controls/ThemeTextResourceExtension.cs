/*
 * Markup extension that reads the theme text file named by Text and hands XAML its contents as a
 * string.
 */
using System;
using Xamarin.Forms.Xaml;

namespace GALNONIX.Mobile.Shared.Controls
{
	// {cntrls:ThemeTextResource Text=orgName.txt}: the text held in that theme file.
	public class ThemeTextResourceExtension : IMarkupExtension<string>
	{
		public string Text { get; set; }

		public string ProvideValue(IServiceProvider serviceProvider)
		{
			// A null result stays null; otherwise leading and trailing whitespace is trimmed.
			return ControlHelpers.GetThemer().GetResourceText(Text)?.Trim();
		}

		object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
		{
			return ProvideValue(serviceProvider);
		}
	}
}
