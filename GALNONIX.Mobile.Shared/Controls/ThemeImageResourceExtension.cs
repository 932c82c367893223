/*
 * Markup extension that asks the themer for the image named by Source, giving XAML an ImageSource
 * for the active theme.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALNONIX.Mobile.Shared.Controls
{
	// {cntrls:ThemeImageResource Source=lock.png}: that image of the current theme.
	public class ThemeImageResourceExtension : IMarkupExtension<ImageSource>
	{
		public string Source { get; set; }

		public ImageSource ProvideValue(IServiceProvider serviceProvider)
		{
			// The themer is fetched anew on every call, not cached here.
			return ControlHelpers.GetThemer().GetImageSource(Source);
		}

		object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
		{
			return ProvideValue(serviceProvider);
		}
	}
}
