/*
 * Shows Text as a centred label inside a padded, shadowless Frame whose background and corner
 * radius come from the badge's properties. All five bindable properties route to one static Update
 * that copies every value onto the label and frame, so the order in which they are set does not
 * matter. The constructor creates the frame before calling Update, since Update writes to it.
 */
using Xamarin.Forms;

namespace GALNONIX.Mobile.Shared.Controls
{
	// A short text on a rounded patch of Color.
	public class BadgeView : ContentView
	{
		public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(BadgeView), null, propertyChanged: Update);
		public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(BadgeView), Color.Default, propertyChanged: Update);
		public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(BadgeView), Color.Default, propertyChanged: Update);
		/// <summary>
		/// Stored as a float because it is copied straight onto Frame.CornerRadius in Update.
		/// </summary>
		public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(float), typeof(BadgeView), 10f, propertyChanged: Update);
		public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(NamedSize), typeof(BadgeView), NamedSize.Small, propertyChanged: Update);

		readonly Label label = new Label { HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center };
		readonly Frame frame;

		public BadgeView()
		{
			frame = new Frame { Content = label, Padding = new Thickness(10, 4), HasShadow = false };
			Content = frame;
			// Runs Update once so the default colours, radius and font size are applied even if no
			// property is ever set, because a default value raises no change callback.
			Update(this, null, null);
		}

		public string Text
		{
			get { return (string)GetValue(TextProperty); }
			set { SetValue(TextProperty, value); }
		}

		public Color TextColor
		{
			get { return (Color)GetValue(TextColorProperty); }
			set { SetValue(TextColorProperty, value); }
		}

		public Color Color
		{
			get { return (Color)GetValue(ColorProperty); }
			set { SetValue(ColorProperty, value); }
		}

		public float CornerRadius
		{
			get { return (float)GetValue(CornerRadiusProperty); }
			set { SetValue(CornerRadiusProperty, value); }
		}

		public NamedSize FontSize
		{
			get { return (NamedSize)GetValue(FontSizeProperty); }
			set { SetValue(FontSizeProperty, value); }
		}

		static void Update(BindableObject bindable, object oldValue, object newValue)
		{
			var badge = (BadgeView)bindable;
			badge.label.Text = badge.Text;
			badge.label.TextColor = badge.TextColor;
			// The named size is resolved through Device.GetNamedSize for a Label, so the actual
			// point size depends on the platform.
			badge.label.FontSize = badge.FontSize.ToFontSize();
			badge.frame.BackgroundColor = badge.Color;
			badge.frame.CornerRadius = badge.CornerRadius;
		}
	}
}
