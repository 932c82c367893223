/*
 * Builds a tappable row of an image, a bold main text over a smaller sub text, and an arrow glyph.
 * A tap runs Command through ControlHelpers.TapRunning. Each text property is forwarded to its
 * label by its own callback. ImageResourceName is turned into an image source through the Themer
 * from ControlHelpers.GetThemer at the moment it is set.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace GALNONIX.Mobile.Shared.Controls
{
	// A menu row: the theme image ImageResourceName, MainText over SubText, and an arrow; runs Command when tapped.
	// (Not Xamarin.Forms.MenuItem: the pages name this one through their cntrls: prefix.)
	public class MenuItem : ContentView
	{
		public static readonly BindableProperty MainTextProperty = BindableProperty.Create(nameof(MainText), typeof(string), typeof(MenuItem), null,
			propertyChanged: (b, o, n) => ((MenuItem)b).mainLabel.Text = (string)n);
		public static readonly BindableProperty SubTextProperty = BindableProperty.Create(nameof(SubText), typeof(string), typeof(MenuItem), null,
			propertyChanged: (b, o, n) => ((MenuItem)b).subLabel.Text = (string)n);
		/// <summary>
		/// Null or empty names clear the image. The Themer lookup happens only when the name
		/// changes, so it uses whichever Themer is registered at that moment.
		/// </summary>
		public static readonly BindableProperty ImageResourceNameProperty = BindableProperty.Create(nameof(ImageResourceName), typeof(string), typeof(MenuItem), null,
			propertyChanged: (b, o, n) => ((MenuItem)b).image.Source = string.IsNullOrEmpty((string)n) ? null : ControlHelpers.GetThemer().GetImageSource((string)n));
		public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(MenuItem), null);

		readonly Image image = new Image { WidthRequest = 40, HeightRequest = 40, VerticalOptions = LayoutOptions.Center };
		/// <summary>
		/// The font sizes are resolved once at construction, since these labels have no bindable
		/// size.
		/// </summary>
		readonly Label mainLabel = new Label { FontSize = NamedSize.Medium.ToFontSize(), FontAttributes = FontAttributes.Bold, TextColor = Color.Black };
		readonly Label subLabel = new Label { FontSize = NamedSize.Small.ToFontSize(), TextColor = Color.FromHex("#757575") };

		public MenuItem()
		{
			// The command is read at tap time, so a Command bound later still runs. Taps are
			// ignored while the row is disabled.
			GestureRecognizers.Add(ControlHelpers.TapRunning(this, () => Command));
			var texts = new StackLayout { Spacing = 2, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand, Children = { mainLabel, subLabel } };
			var arrow = new HaIconFontLabel { Text = "\ue910", VerticalOptions = LayoutOptions.Center };
			Content = new StackLayout { Orientation = StackOrientation.Horizontal, Padding = new Thickness(16, 12), Spacing = 16, Children = { image, texts, arrow } };
		}

		public string MainText
		{
			get { return (string)GetValue(MainTextProperty); }
			set { SetValue(MainTextProperty, value); }
		}

		public string SubText
		{
			get { return (string)GetValue(SubTextProperty); }
			set { SetValue(SubTextProperty, value); }
		}

		public string ImageResourceName
		{
			get { return (string)GetValue(ImageResourceNameProperty); }
			set { SetValue(ImageResourceNameProperty, value); }
		}

		public ICommand Command
		{
			get { return (ICommand)GetValue(CommandProperty); }
			set { SetValue(CommandProperty, value); }
		}
	}
}
