using GALNONIX.Mobile.Shared.Controls;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.Controls
{
	/// <summary>
	/// The bottom navigation of the signed-in pages, bound to the page's BaseNavBarViewModel: Home, Care, Plan,
	/// Activity and More, each with the icon and colour the view model gives it (the active one in the theme's
	/// colour), and the unread dots of Home and Activity.
	/// </summary>
	public class FooterNavBar : ContentView
	{
		public FooterNavBar()
		{
			var tabs = new Grid
			{
				Padding = new Thickness(0, 6, 0, 6),
				ColumnSpacing = 0,
				RowSpacing = 0
			};

			// Each name builds the binding paths: "Care" binds NavBarCareIcon, NavBarCareColor and
			// NavBarCareCommand. Renaming a tab means renaming those view-model properties.
			var names = new[] { "Home", "Care", "Plan", "Activity", "More" };
			for (var i = 0; i < names.Length; i++)
			{
				tabs.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
				var tab = CreateTab(names[i]);
				tab.SetValue(Grid.ColumnProperty, i);
				tabs.Children.Add(tab);
			}

			Content = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				Spacing = 0,
				BackgroundColor = Color.White,
				Children =
				{
					new BoxView { HeightRequest = 1, Color = (Color)Application.Current.Resources["Gray3"] },
					tabs
				}
			};
		}

		private static View CreateTab(string name)
		{
			var icon = new HaIconFontLabel
			{
				FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
				HorizontalOptions = LayoutOptions.Center
			};
			icon.SetBinding(Label.TextProperty, $"NavBar{name}Icon");
			icon.SetBinding(Label.TextColorProperty, $"NavBar{name}Color");

			var iconRow = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0, HorizontalOptions = LayoutOptions.Center, Children = { icon } };
			// Only Home and Activity get an unread dot, shown by ShowHomeUnreadIndicator or
			// ShowActivityUnreadIndicator.
			if (name == "Home" || name == "Activity")
			{
				var unread = new Label { Text = "\u25cf", TextColor = Color.FromHex("#D0021B"), FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)), VerticalOptions = LayoutOptions.Start };
				unread.SetBinding(IsVisibleProperty, $"Show{name}UnreadIndicator");
				iconRow.Children.Add(unread);
			}

			var text = new Label
			{
				Text = name,
				FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
				HorizontalOptions = LayoutOptions.Center
			};
			// The text uses the same colour path as the icon, so both change together.
			text.SetBinding(Label.TextColorProperty, $"NavBar{name}Color");

			var tab = new StackLayout { Orientation = StackOrientation.Vertical, Spacing = 2, Children = { iconRow, text } };
			var tap = new TapGestureRecognizer();
			// The command comes from the binding, so a tap does nothing until the BindingContext
			// supplies it.
			tap.SetBinding(TapGestureRecognizer.CommandProperty, $"NavBar{name}Command");
			tab.GestureRecognizers.Add(tap);
			return tab;
		}
	}
}
