/*
 * Places ChildView inside a white, rounded, shadowed Frame that has no inner padding, a margin of
 * 16 at the sides and 8 above and below.
 */
using Xamarin.Forms;

namespace GALNONIX.Mobile.Shared.Controls
{
	// A white card with a shadow around ChildView.
	[ContentProperty(nameof(ChildView))]
	public class CardView : ContentView
	{
		/// <summary>
		/// ChildView is the content property, so a view written inside the card in XAML lands in
		/// the frame.
		/// </summary>
		public static readonly BindableProperty ChildViewProperty = BindableProperty.Create(nameof(ChildView), typeof(View), typeof(CardView), null,
			propertyChanged: (b, o, n) => ((CardView)b).frame.Content = (View)n);

		readonly Frame frame = new Frame { Padding = new Thickness(0), Margin = new Thickness(16, 8), HasShadow = true, CornerRadius = 5, BackgroundColor = Color.White };

		public CardView()
		{
			Content = frame;
		}

		public View ChildView
		{
			get { return (View)GetValue(ChildViewProperty); }
			set { SetValue(ChildViewProperty, value); }
		}
	}
}
