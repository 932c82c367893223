using Xamarin.Forms;

namespace GALNONIX.Mobile.Shared.Controls
{
	// Children side by side, wrapping to the next line when a line is full, Spacing apart.
	public class FlowLayout : Layout<View>
	{
		/// <summary>
		/// Defaults to 0, so nothing separates children until Spacing is set.
		/// </summary>
		public static readonly BindableProperty SpacingProperty = BindableProperty.Create(nameof(Spacing), typeof(double), typeof(FlowLayout), 0d);

		public double Spacing
		{
			get { return (double)GetValue(SpacingProperty); }
			set { SetValue(SpacingProperty, value); }
		}
	}
}
