/*
 * Draws a pill-shaped Frame holding an optional icon glyph and a label, and runs TappedCommand
 * when tapped while enabled. Nine display properties share one static Update that copies every
 * value onto the label, icon and frame in a single pass, so each change repaints everything and
 * the order of setting them does not matter. TappedCommand has no callback because the tap
 * recognizer reads it when the tap happens. The constructor creates the frame before calling
 * Update, since Update writes the frame's colours.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace GALNONIX.Mobile.Shared.Controls
{
	// A pill-shaped button with an optional icon before its text; runs TappedCommand when tapped (while enabled).
	public class RoundedButton : ContentView
	{
		public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(RoundedButton), null, propertyChanged: Update);
		public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(RoundedButton), Color.Default, propertyChanged: Update);
		public static readonly BindableProperty TextSizeProperty = BindableProperty.Create(nameof(TextSize), typeof(NamedSize), typeof(RoundedButton), NamedSize.Medium, propertyChanged: Update);
		/// <summary>
		/// Hiding the text leaves only the icon. If Icon is also empty, the frame has no visible
		/// content but keeps its padding.
		/// </summary>
		public static readonly BindableProperty IsTextVisibleProperty = BindableProperty.Create(nameof(IsTextVisible), typeof(bool), typeof(RoundedButton), true, propertyChanged: Update);
		public static readonly BindableProperty IconProperty = BindableProperty.Create(nameof(Icon), typeof(string), typeof(RoundedButton), null, propertyChanged: Update);
		public static readonly BindableProperty IconColorProperty = BindableProperty.Create(nameof(IconColor), typeof(Color), typeof(RoundedButton), Color.Default, propertyChanged: Update);
		public static readonly BindableProperty IconSizeProperty = BindableProperty.Create(nameof(IconSize), typeof(NamedSize), typeof(RoundedButton), NamedSize.Medium, propertyChanged: Update);
		public static readonly BindableProperty ButtonBackgroundColorProperty = BindableProperty.Create(nameof(ButtonBackgroundColor), typeof(Color), typeof(RoundedButton), Color.Default, propertyChanged: Update);
		public static readonly BindableProperty ButtonBorderColorProperty = BindableProperty.Create(nameof(ButtonBorderColor), typeof(Color), typeof(RoundedButton), Color.Default, propertyChanged: Update);
		public static readonly BindableProperty TappedCommandProperty = BindableProperty.Create(nameof(TappedCommand), typeof(ICommand), typeof(RoundedButton), null);

		/// <summary>
		/// Hidden until Update finds a non-empty Icon, so a text-only button shows just its label.
		/// </summary>
		readonly HaIconFontLabel icon = new HaIconFontLabel { VerticalOptions = LayoutOptions.Center, IsVisible = false };
		readonly Label label = new Label { VerticalOptions = LayoutOptions.Center };
		readonly Frame frame;

		public RoundedButton()
		{
			// Reads TappedCommand at tap time, so a command bound after construction is still
			// used. Taps are ignored while disabled or when CanExecute(null) is false.
			GestureRecognizers.Add(ControlHelpers.TapRunning(this, () => TappedCommand));
			// The inner stack is centred, so icon and text stay together in the middle when the
			// button is wider than its content. The corner radius is fixed at 22 rather than
			// bindable, so every instance has the same rounded ends.
			frame = new Frame
			{
				Content = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 6, HorizontalOptions = LayoutOptions.Center, Children = { icon, label } },
				Padding = new Thickness(12, 8),
				HasShadow = false,
				CornerRadius = 22
			};
			Content = frame;
			// Applies the defaults: the icon stays hidden, and the text is visible at Medium size,
			// because default values raise no change callback.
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

		public NamedSize TextSize
		{
			get { return (NamedSize)GetValue(TextSizeProperty); }
			set { SetValue(TextSizeProperty, value); }
		}

		public bool IsTextVisible
		{
			get { return (bool)GetValue(IsTextVisibleProperty); }
			set { SetValue(IsTextVisibleProperty, value); }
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

		public Color ButtonBackgroundColor
		{
			get { return (Color)GetValue(ButtonBackgroundColorProperty); }
			set { SetValue(ButtonBackgroundColorProperty, value); }
		}

		public Color ButtonBorderColor
		{
			get { return (Color)GetValue(ButtonBorderColorProperty); }
			set { SetValue(ButtonBorderColorProperty, value); }
		}

		public ICommand TappedCommand
		{
			get { return (ICommand)GetValue(TappedCommandProperty); }
			set { SetValue(TappedCommandProperty, value); }
		}

		/// <summary>
		/// Every display property routes here. A new display property needs both propertyChanged:
		/// Update and a line in this method to take effect.
		/// </summary>
		static void Update(BindableObject bindable, object oldValue, object newValue)
		{
			var button = (RoundedButton)bindable;
			button.label.Text = button.Text;
			button.label.TextColor = button.TextColor;
			button.label.FontSize = button.TextSize.ToFontSize();
			button.label.IsVisible = button.IsTextVisible;
			button.icon.Text = button.Icon;
			button.icon.IsVisible = !string.IsNullOrEmpty(button.Icon);
			button.icon.TextColor = button.IconColor;
			button.icon.FontSize = button.IconSize.ToFontSize();
			// Color.Default passes through unchanged, which leaves the frame's own default
			// background and border.
			button.frame.BackgroundColor = button.ButtonBackgroundColor;
			button.frame.BorderColor = button.ButtonBorderColor;
		}
	}
}
