/*
 * Rebuilds its list of labels whenever StateDirectories changes: directories are grouped by state,
 * and each group adds a bold state label followed by a gray label for each directory's
 * Description.
 */
using System.Collections.Generic;
using System.Linq;
using GALNONIX.Mobile.TorbeMex.Models;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.Views.Care
{
    /// <summary>The networks a provider takes part in, by state: the state's name, then a line for each network.</summary>
    public class ParticipatingNetworksView : ContentView
    {
        /// <summary>
        /// Neither the null default nor setting the same instance again runs the rebuild.
        /// </summary>
        public static readonly BindableProperty StateDirectoriesProperty = BindableProperty.Create(nameof(StateDirectories), typeof(IEnumerable<StateDirectoryModel>), typeof(ParticipatingNetworksView), null,
            propertyChanged: (bindable, oldValue, newValue) => ((ParticipatingNetworksView)bindable).ShowStateDirectories());

        private readonly StackLayout states = new StackLayout { Orientation = StackOrientation.Vertical, Padding = new Thickness(16, 5, 16, 16), Spacing = 3 };

        public ParticipatingNetworksView()
        {
            Content = states;
        }

        public IEnumerable<StateDirectoryModel> StateDirectories
        {
            get { return (IEnumerable<StateDirectoryModel>)GetValue(StateDirectoriesProperty); }
            set { SetValue(StateDirectoriesProperty, value); }
        }

        private void ShowStateDirectories()
        {
            // Clearing first keeps repeated changes from stacking old labels under new ones.
            states.Children.Clear();
            // GroupBy keeps states in order of first appearance and directories in input order: TX
            // a, CA b, TX c gives TX (a, c) then CA (b); a null list shows nothing.
            foreach (var state in (StateDirectories ?? Enumerable.Empty<StateDirectoryModel>()).GroupBy(s => s.State))
            {
                // The top margin sets each state apart from the group above it.
                states.Children.Add(new Label
                {
                    Text = state.Key,
                    TextColor = Color.Black,
                    FontAttributes = FontAttributes.Bold,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    Margin = new Thickness(0, 8, 0, 0)
                });

                foreach (var directory in state)
                {
                    states.Children.Add(new Label
                    {
                        Text = directory.Description,
                        TextColor = (Color)Application.Current.Resources["Gray7"],
                        FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
                    });
                }
            }
        }
    }
}
