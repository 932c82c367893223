/*
 * Lists family members in a vertical stack that is rebuilt whenever Family changes: ShowFamily
 * wraps each member in a CoveredMemberViewModel and CreateRow turns it into a name, a number and
 * two tappable links. Each link reads its command at tap time and, through FindNavigation, takes
 * the Navigation of whatever page holds the list, so links act only once the list is on a page.
 */
using System.Collections.Generic;
using System.Linq;
using GALNONIX.Api.Members.Contracts;
using GALNONIX.Mobile.TorbeMex.ViewModels.CoveredMembers;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.Views.CoveredMembers
{
    /// <summary>The members of a family, each with links to their details (FamilyDemographicsPage) and their ID card.</summary>
    public class CoveredMembersList : ContentView
    {
        public static readonly BindableProperty FamilyProperty = BindableProperty.Create(nameof(Family), typeof(IEnumerable<MobileMemberDemographics>), typeof(CoveredMembersList), null,
            propertyChanged: (bindable, oldValue, newValue) => ((CoveredMembersList)bindable).ShowFamily());

        private readonly StackLayout members = new StackLayout { Orientation = StackOrientation.Vertical, Padding = new Thickness(16, 0, 16, 0), Spacing = 0 };

        public CoveredMembersList()
        {
            Content = members;
        }

        public IEnumerable<MobileMemberDemographics> Family
        {
            get { return (IEnumerable<MobileMemberDemographics>)GetValue(FamilyProperty); }
            set { SetValue(FamilyProperty, value); }
        }

        private void ShowFamily()
        {
            members.Children.Clear();
            // ToList enumerates Family once and gives the loop its indexes; a null Family yields
            // no rows.
            var family = (Family ?? Enumerable.Empty<MobileMemberDemographics>()).ToList();
            for (var i = 0; i < family.Count; i++)
            {
                // i > 0 is false only for the first member; a null name part becomes empty, e.g.
                // "Ana" with no last name gives "Ana ".
                var member = new CoveredMemberViewModel($"{family[i].FirstName} {family[i].LastName}", family[i].Number, i > 0, null);
                members.Children.Add(CreateRow(member));
            }
        }

        private View CreateRow(CoveredMemberViewModel member)
        {
            var row = new StackLayout { Orientation = StackOrientation.Vertical, Padding = new Thickness(0, 10, 0, 10), Spacing = 3 };
            // The separator sits inside the row, above the name, with a 10-unit gap below it.
            if (member.IsSeparatorVisible)
            {
                row.Children.Add(new BoxView { HeightRequest = 1, Color = (Color)Application.Current.Resources["Gray3"], Margin = new Thickness(0, 0, 0, 10) });
            }

            row.Children.Add(new Label { Text = member.Name, TextColor = Color.Black, FontAttributes = FontAttributes.Bold });
            row.Children.Add(new Label { Text = member.Number, TextColor = (Color)Application.Current.Resources["Gray7"] });

            var links = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 20 };
            links.Children.Add(CreateLink("View Info", member, () => member.OnInfoClicked));
            links.Children.Add(CreateLink("ID Card", member, () => member.OnIdClicked));
            row.Children.Add(links);
            return row;
        }

        /// <summary>
        /// The command getter runs on each tap, not when the link is built, so a command set on the
        /// member later is still used; the member itself is the parameter.
        /// </summary>
        private Label CreateLink(string text, CoveredMemberViewModel member, System.Func<System.Windows.Input.ICommand> command)
        {
            var link = new Label { Text = text, StyleClass = new List<string> { "link" } };
            link.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    // the page's navigation, looked up when tapped: the list is built before it is placed on a page
                    member.Navigation = FindNavigation();
                    // Off any page, the tap does nothing.
                    if (member.Navigation != null)
                    {
                        command().Execute(member);
                    }
                })
            });
            return link;
        }

        private INavigation FindNavigation()
        {
            Element element = this;
            // Climbs the Parent chain to the nearest Page; the result is null when the view is not
            // under a page.
            while (element != null && !(element is Page))
            {
                element = element.Parent;
            }

            return (element as Page)?.Navigation;
        }
    }
}
