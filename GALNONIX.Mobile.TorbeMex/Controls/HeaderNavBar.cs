/*
 * Built in code, with every part bound by path to the inherited BindingContext, so each piece
 * shows, hides and acts as the view model's properties and commands say. Star side columns around
 * an auto middle column keep the header centred whatever the widths of the back and action areas.
 * The action button's visibility follows a private bindable property bound to the same
 * ActionButtonText.
 */
using GALNONIX.Mobile.Shared.Controls;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.Controls
{
	/// <summary>
	/// The bar at the top of a page, bound to the page's BaseNavBarViewModel: the back arrow (with BackButtonText),
	/// the header text or image, the inbox icon with its unread dot, the action button, and the divider under them.
	/// </summary>
	public class HeaderNavBar : ContentView
	{
		/// <summary>
		/// A private property used only for its change callback: the action button shows only for
		/// non-blank text.
		/// </summary>
		private static readonly BindableProperty ActionButtonTextProperty = BindableProperty.Create("ActionButtonText", typeof(string), typeof(HeaderNavBar), null,
			propertyChanged: (bindable, oldValue, newValue) => ((HeaderNavBar)bindable).actionButton.IsVisible = !string.IsNullOrWhiteSpace((string)newValue));

		private readonly Button actionButton;

		public HeaderNavBar()
		{
			var back = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Spacing = 4,
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.Start
			};
			// ShowBackIcon sets visibility; a tap anywhere on the arrow or its text runs
			// NavBarBackCommand.
			back.SetBinding(IsVisibleProperty, "ShowBackIcon");
			back.GestureRecognizers.Add(Tap("NavBarBackCommand"));
			back.Children.Add(new HaIconFontLabel { Text = "\ue922", FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)), TextColor = Color.Black, VerticalOptions = LayoutOptions.Center });
			var backText = new Label { TextColor = Color.Black, VerticalOptions = LayoutOptions.Center };
			backText.SetBinding(Label.TextProperty, "BackButtonText");
			back.Children.Add(backText);

			var headerText = new Label
			{
				TextColor = Color.Black,
				FontAttributes = FontAttributes.Bold,
				FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center
			};
			headerText.SetBinding(Label.TextProperty, "HeaderText");
			// IsHeaderText and IsHeaderImage decide which of the two stacked header forms shows.
			headerText.SetBinding(IsVisibleProperty, "IsHeaderText");

			var headerImage = new Image
			{
				HeightRequest = 30,
				Aspect = Aspect.AspectFit,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center
			};
			headerImage.SetBinding(Image.SourceProperty, "HeaderImage");
			headerImage.SetBinding(IsVisibleProperty, "IsHeaderImage");

			var header = new StackLayout { Spacing = 0, VerticalOptions = LayoutOptions.Center, Children = { headerText, headerImage } };
			header.SetValue(Grid.ColumnProperty, 1);

			var inbox = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0, VerticalOptions = LayoutOptions.Center };
			inbox.SetBinding(IsVisibleProperty, "ShowInboxIcon");
			inbox.GestureRecognizers.Add(Tap("NavBarInboxCommand"));
			// The icon and the dot share one horizontal stack, so the tap area covers both and
			// runs NavBarInboxCommand.
			inbox.Children.Add(new HaIconFontLabel { Text = "\ue934", FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)), TextColor = Color.Black, VerticalOptions = LayoutOptions.Center });
			// An unread dot in a fixed colour, aligned to the top of the inbox icon.
			var unread = new Label { Text = "\u25cf", TextColor = Color.FromHex("#D0021B"), FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)), VerticalOptions = LayoutOptions.Start };
			unread.SetBinding(IsVisibleProperty, "ShowInboxUnreadIndicator");
			inbox.Children.Add(unread);

			// Stays hidden until ActionButtonText arrives non-blank.
			actionButton = new Button { StyleClass = new[] { "link" }, IsVisible = false, VerticalOptions = LayoutOptions.Center };
			actionButton.SetBinding(Button.TextProperty, "ActionButtonText");
			actionButton.SetBinding(Button.CommandProperty, "NavBarActionCommand");
			// Binds this control's own property to the same path, which feeds the callback above.
			this.SetBinding(ActionButtonTextProperty, "ActionButtonText");

			var actions = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Spacing = 10,
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.Center,
				Children = { inbox, actionButton }
			};
			actions.SetValue(Grid.ColumnProperty, 2);

			var bar = new Grid
			{
				Padding = new Thickness(20, 0, 20, 0),
				MinimumHeightRequest = 44,
				ColumnSpacing = 0,
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
					new ColumnDefinition { Width = GridLength.Auto },
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
				},
				Children = { back, header, actions }
			};

			var divider = new BoxView { HeightRequest = 1, Color = (Color)Application.Current.Resources["MediumLightGray"] };
			// The divider sits outside the grid, so hiding it removes its one-unit height.
			divider.SetBinding(IsVisibleProperty, "ShowHeaderBottomDividerBar");

			Content = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				Spacing = 0,
				BackgroundColor = Color.White,
				Children = { bar, divider }
			};
		}

		private static TapGestureRecognizer Tap(string commandPath)
		{
			var tap = new TapGestureRecognizer();
			// Binding the command by path lets the tap use whatever command the view model
			// exposes, following any later change to it.
			tap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
			return tap;
		}
	}
}
