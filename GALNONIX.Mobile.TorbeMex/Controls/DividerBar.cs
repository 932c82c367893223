/*
 * Draws a one-unit-high gray rule with vertical spacing.
 */
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.Controls
{
	public class DividerBar : BoxView
	{
		public DividerBar()
		{
			HeightRequest = 1;
			// The resource must exist and be a Color, or construction fails.
			Color = (Color)Application.Current.Resources["Gray3"];
			Margin = new Thickness(0, 10, 0, 10);
		}
	}
}
