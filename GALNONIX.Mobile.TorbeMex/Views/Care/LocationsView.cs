/*
 * Shows a fixed "Locations" heading above a list that is rebuilt from the Locations property each
 * time it changes, with one LocationView for each office.
 */
using System.Collections.Generic;
using System.Linq;
using GALNONIX.Mobile.TorbeMex.Models;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.Views.Care
{
    /// <summary>The offices of a provider: a "Locations" heading and a LocationView for each office.</summary>
    public class LocationsView : ContentView
    {
        /// <summary>
        /// Setting the same collection instance again does not count as a change, so offices added
        /// to it in place are not shown until a new collection is set.
        /// </summary>
        public static readonly BindableProperty LocationsProperty = BindableProperty.Create(nameof(Locations), typeof(IEnumerable<ProviderOfficeModel>), typeof(LocationsView), null,
            propertyChanged: (bindable, oldValue, newValue) => ((LocationsView)bindable).ShowLocations());

        private readonly StackLayout locations = new StackLayout { Orientation = StackOrientation.Vertical, Padding = 0, Spacing = 0 };

        public LocationsView()
        {
            Content = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                Children =
                {
                    new Label
                    {
                        Text = "Locations",
                        TextColor = Color.Black,
                        FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                        FontAttributes = FontAttributes.Bold,
                        Margin = new Thickness(16, 30, 16, 0)
                    },
                    locations
                }
            };
        }

        public IEnumerable<ProviderOfficeModel> Locations
        {
            get { return (IEnumerable<ProviderOfficeModel>)GetValue(LocationsProperty); }
            set { SetValue(LocationsProperty, value); }
        }

        private void ShowLocations()
        {
            locations.Children.Clear();
            // A null Locations clears the list but leaves the heading; the sequence is enumerated
            // afresh on each rebuild, e.g. three offices give three LocationViews.
            foreach (var office in Locations ?? Enumerable.Empty<ProviderOfficeModel>())
            {
                locations.Children.Add(new LocationView(office));
            }
        }
    }
}
