/*
 * Three equal columns each hold a label over an underline, kept in dictionaries by tab name so
 * ShowSelected can restyle them whenever Selected changes. A tap climbs Parent links to the
 * enclosing Page and hands that page's Navigation a new search page.
 */
using System.Collections.Generic;
using GALNONIX.Mobile.Shared;
using GALNONIX.Mobile.TorbeMex.Helpers;
using GALNONIX.Mobile.TorbeMex.Views.Care;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.Controls
{
	/// <summary>
	/// The Doctors | Drugs | Hospitals tabs of the find-care pages. Selected names the page it sits on; a tap on
	/// another tab replaces that page with the other search page.
	/// </summary>
	public class FindCareTabs : ContentView
	{
		public static readonly BindableProperty SelectedProperty = BindableProperty.Create(nameof(Selected), typeof(string), typeof(FindCareTabs), null,
			propertyChanged: (bindable, oldValue, newValue) => ((FindCareTabs)bindable).ShowSelected());

		/// <summary>
		/// Sets the column order and the dictionary keys; OpenAsync matches these same strings.
		/// </summary>
		private static readonly string[] Names = { "Doctors", "Drugs", "Hospitals" };

		private readonly Dictionary<string, Label> labels = new Dictionary<string, Label>();
		private readonly Dictionary<string, BoxView> underlines = new Dictionary<string, BoxView>();

		public FindCareTabs()
		{
			var tabs = new Grid { ColumnSpacing = 0, RowSpacing = 0 };
			for (var i = 0; i < Names.Length; i++)
			{
				// A fresh local on each pass, so each tap command keeps its own tab name rather
				// than the final loop index.
				var name = Names[i];
				tabs.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

				var label = new Label
				{
					Text = name,
					FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
					HorizontalOptions = LayoutOptions.Center,
					Margin = new Thickness(0, 10, 0, 8)
				};
				var underline = new BoxView { HeightRequest = 3 };
				var tab = new StackLayout { Spacing = 0, Children = { label, underline } };
				tab.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(async () => await OpenAsync(name)) });
				tab.SetValue(Grid.ColumnProperty, i);
				tabs.Children.Add(tab);

				labels[name] = label;
				underlines[name] = underline;
			}

			Content = new StackLayout
			{
				Spacing = 0,
				BackgroundColor = Color.White,
				Children =
				{
					tabs,
					new BoxView { HeightRequest = 1, Color = (Color)Application.Current.Resources["Gray3"] }
				}
			};

			// Styles every tab once, before Selected is set; a null or unknown Selected highlights
			// no tab.
			ShowSelected();
		}

		public string Selected
		{
			get { return (string)GetValue(SelectedProperty); }
			set { SetValue(SelectedProperty, value); }
		}

		private void ShowSelected()
		{
			var primaryColor = DependencyService.Get<Themer>().PrimaryColor;
			foreach (var name in Names)
			{
				var isSelected = name == Selected;
				// Unselected tabs get the "Gray7" resource colour, regular weight and a
				// transparent underline, which keeps the row height the same as the selected
				// tab's.
				labels[name].TextColor = isSelected ? primaryColor : (Color)Application.Current.Resources["Gray7"];
				labels[name].FontAttributes = isSelected ? FontAttributes.Bold : FontAttributes.None;
				underlines[name].Color = isSelected ? primaryColor : Color.Transparent;
			}
		}

		private async System.Threading.Tasks.Task OpenAsync(string name)
		{
			// Tapping the tab already shown does nothing.
			if (name == Selected)
			{
				return;
			}

			Element element = this;
			// Walks up until it reaches a Page; if none is found, the tap does nothing.
			while (element != null && !(element is Page))
			{
				element = element.Parent;
			}

			var navigation = (element as Page)?.Navigation;
			if (navigation == null)
			{
				return;
			}

			Page page;
			switch (name)
			{
				case "Drugs":
					page = new DrugsPage();
					break;
				case "Hospitals":
					page = new HospitalsPage();
					break;
				// Any name other than Drugs or Hospitals opens DoctorsPage.
				default:
					page = new DoctorsPage();
					break;
			}

			await navigation.PopAndPushAsync(1, page);
		}
	}
}
