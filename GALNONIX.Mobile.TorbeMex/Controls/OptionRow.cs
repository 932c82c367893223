/*
 * Draws one tappable option line: an optional icon label, a text label that fills the width and a
 * trailing arrow label in a padded horizontal row, with a one-unit divider beneath. The Icon and
 * Text bindable properties push each new value straight into the two private labels through
 * property-changed callbacks. A tap gesture on the whole view runs TappedCommand only when the row
 * is enabled and the command allows it.
 */
using System.Windows.Input;
using GALNONIX.Mobile.Shared.Controls;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.Controls
{
	/// <summary>A row of a list of options: the Icon glyph, the Text and an arrow, over a divider; a tap runs TappedCommand.</summary>
	public class OptionRow : ContentView
	{
		public static readonly BindableProperty IconProperty = BindableProperty.Create(nameof(Icon), typeof(string), typeof(OptionRow), null,
			propertyChanged: (bindable, oldValue, newValue) =>
			{
				// The callback runs only when the value changes, not for the null default, so a
				// row that never gets an Icon keeps the label hidden as its initializer left it.
				var row = (OptionRow)bindable;
				row.icon.Text = (string)newValue;
				// Empty and null both hide the glyph, and a hidden child takes no room in the
				// stack, so the text label moves left into its place.
				row.icon.IsVisible = !string.IsNullOrEmpty((string)newValue);
			});

		public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(OptionRow), null,
			propertyChanged: (bindable, oldValue, newValue) => ((OptionRow)bindable).text.Text = (string)newValue);

		public static readonly BindableProperty TappedCommandProperty = BindableProperty.Create(nameof(TappedCommand), typeof(ICommand), typeof(OptionRow), null);

		private readonly HaIconFontLabel icon = new HaIconFontLabel
		{
			IsVisible = false,
			TextColor = Color.Black,
			FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
			VerticalOptions = LayoutOptions.Center
		};

		private readonly Label text = new Label
		{
			TextColor = Color.Black,
			FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
			HorizontalOptions = LayoutOptions.FillAndExpand,
			VerticalOptions = LayoutOptions.Center
		};

		public OptionRow()
		{
			GestureRecognizers.Add(new TapGestureRecognizer
			{
				Command = new Command(() =>
				{
					// A disabled row, or a command whose CanExecute is false, ignores the tap; the
					// command always gets a null parameter.
					if (IsEnabled && TappedCommand != null && TappedCommand.CanExecute(null))
					{
						TappedCommand.Execute(null);
					}
				})
			});

			var arrow = new HaIconFontLabel
			{
				Text = "\ue910",
				TextColor = (Color)Application.Current.Resources["Gray7"],
				FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
				VerticalOptions = LayoutOptions.Center
			};

			// Outer Spacing of 0 keeps the divider directly under the padded row; the Gray7 and
			// Gray2 resources must exist when the row is built.
			Content = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				Spacing = 0,
				Children =
				{
					new StackLayout
					{
						Orientation = StackOrientation.Horizontal,
						Padding = new Thickness(16, 14, 16, 14),
						Spacing = 16,
						Children = { icon, text, arrow }
					},
					new BoxView { HeightRequest = 1, Color = (Color)Application.Current.Resources["Gray2"] }
				}
			};
		}

		public string Icon
		{
			get { return (string)GetValue(IconProperty); }
			set { SetValue(IconProperty, value); }
		}

		public string Text
		{
			get { return (string)GetValue(TextProperty); }
			set { SetValue(TextProperty, value); }
		}

		public ICommand TappedCommand
		{
			get { return (ICommand)GetValue(TappedCommandProperty); }
			set { SetValue(TappedCommandProperty, value); }
		}
	}
}
