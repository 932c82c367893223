/*
 * Markup extension that looks up the theme resource named by BorderColor through the current
 * themer and parses its text as a hex colour.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALNONIX.Mobile.Shared.Controls
{
	// {cntrls:ThemeBorderColorResource BorderColor=theme-primaryColor.txt}: the hex colour held in that theme file.
	public class ThemeBorderColorResourceExtension : IMarkupExtension<Color>
	{
		public string BorderColor { get; set; }

		public Color ProvideValue(IServiceProvider serviceProvider)
		{
			// The text goes to Color.FromHex untrimmed, unlike the theme text extension.
			return Color.FromHex(ControlHelpers.GetThemer().GetResourceText(BorderColor));
		}

		object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
		{
			return ProvideValue(serviceProvider);
		}
	}
}
