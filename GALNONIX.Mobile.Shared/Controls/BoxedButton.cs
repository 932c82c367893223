/*
 * Draws a bordered Frame holding an optional icon glyph and a label, and runs TappedCommand when
 * tapped. The display properties share the static Update. It shows Text, or PlaceholderText while
 * Text is empty, and shows the icon only when Icon is non-empty. TappedCommand has no callback
 * because ControlHelpers.TapRunning reads it at tap time. The constructor lays out the frame first
 * and then calls Update, so the placeholder and the hidden icon are right before any property is
 * set.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace GALNONIX.Mobile.Shared.Controls
{
	// A box that looks like an entry and runs TappedCommand when tapped: an icon, then Text, or PlaceholderText while Text is empty.
	public class BoxedButton : ContentView
	{
		public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(BoxedButton), null, propertyChanged: Update);
		public static readonly BindableProperty PlaceholderTextProperty = BindableProperty.Create(nameof(PlaceholderText), typeof(string), typeof(BoxedButton), null, propertyChanged: Update);
		public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(BoxedButton), Color.Default, propertyChanged: Update);
		public static readonly BindableProperty IconProperty = BindableProperty.Create(nameof(Icon), typeof(string), typeof(BoxedButton), null, propertyChanged: Update);
		public static readonly BindableProperty IconColorProperty = BindableProperty.Create(nameof(IconColor), typeof(Color), typeof(BoxedButton), Color.Default, propertyChanged: Update);
		public static readonly BindableProperty IconSizeProperty = BindableProperty.Create(nameof(IconSize), typeof(NamedSize), typeof(BoxedButton), NamedSize.Medium, propertyChanged: Update);
		/// <summary>
		/// No change callback is needed: the tap recognizer reads the current command on each tap,
		/// so rebinding it takes effect on the next tap.
		/// </summary>
		public static readonly BindableProperty TappedCommandProperty = BindableProperty.Create(nameof(TappedCommand), typeof(ICommand), typeof(BoxedButton), null);

		/// <summary>
		/// Starts hidden, and Update shows it only when Icon has text.
		/// </summary>
		readonly HaIconFontLabel icon = new HaIconFontLabel { VerticalOptions = LayoutOptions.Center, IsVisible = false };
		readonly Label label = new Label { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand };

		public BoxedButton()
		{
			// The recognizer gets a getter rather than the command, so it sees a command bound
			// after construction. Taps are ignored while the button is disabled or the command's
			// CanExecute(null) is false.
			GestureRecognizers.Add(ControlHelpers.TapRunning(this, () => TappedCommand));
			Content = new Frame
			{
				Content = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 10, Children = { icon, label } },
				Padding = new Thickness(10),
				HasShadow = false,
				CornerRadius = 5,
				BorderColor = Color.FromHex("#BDBDBD")
			};
			// Applies the defaults once: with no Text the placeholder colour is used and the icon
			// stays hidden.
			Update(this, null, null);
		}

		public string Text
		{
			get { return (string)GetValue(TextProperty); }
			set { SetValue(TextProperty, value); }
		}

		public string PlaceholderText
		{
			get { return (string)GetValue(PlaceholderTextProperty); }
			set { SetValue(PlaceholderTextProperty, value); }
		}

		public Color TextColor
		{
			get { return (Color)GetValue(TextColorProperty); }
			set { SetValue(TextColorProperty, value); }
		}

		public string Icon
		{
			get { return (string)GetValue(IconProperty); }
			set { SetValue(IconProperty, value); }
		}

		public Color IconColor
		{
			get { return (Color)GetValue(IconColorProperty); }
			set { SetValue(IconColorProperty, value); }
		}

		public NamedSize IconSize
		{
			get { return (NamedSize)GetValue(IconSizeProperty); }
			set { SetValue(IconSizeProperty, value); }
		}

		public ICommand TappedCommand
		{
			get { return (ICommand)GetValue(TappedCommandProperty); }
			set { SetValue(TappedCommandProperty, value); }
		}

		static void Update(BindableObject bindable, object oldValue, object newValue)
		{
			var button = (BoxedButton)bindable;
			// Null and empty Text both count as missing. The label then shows PlaceholderText in a
			// fixed colour and ignores TextColor until Text has content.
			var showPlaceholder = string.IsNullOrEmpty(button.Text);
			button.label.Text = showPlaceholder ? button.PlaceholderText : button.Text;
			button.label.TextColor = showPlaceholder ? Color.FromHex("#9E9E9E") : button.TextColor;
			button.icon.Text = button.Icon;
			button.icon.IsVisible = !string.IsNullOrEmpty(button.Icon);
			button.icon.TextColor = button.IconColor;
			button.icon.FontSize = button.IconSize.ToFontSize();
		}
	}
}
