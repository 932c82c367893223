/*
 * Builds the view for one benefit once, in its constructor, from a BenefitViewModel. Each optional
 * piece (separator, title, name, tier 2 value, description) is added only when its matching flag
 * is set, in that top-to-bottom order.
 */
using GALNONIX.Mobile.TorbeMex.ViewModels.Benefits;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.Views.Benefits
{
    /// <summary>
    /// One benefit of the plan: its title (the heading of a group of benefits), or a separator above it; its name
    /// and value (and the tier 2 value), and its description.
    /// </summary>
    public class BenefitView : ContentView
    {
        public BenefitView(BenefitViewModel benefit)
        {
            // The labels below copy the benefit's values once rather than binding to them, so
            // later changes to the view model are not shown.
            BindingContext = benefit;

            var layout = new StackLayout { Orientation = StackOrientation.Vertical, Padding = new Thickness(0, 8, 0, 8), Spacing = 3 };

            if (benefit.IsSeparatorVisible)
            {
                layout.Children.Add(new BoxView { HeightRequest = 1, Color = (Color)Application.Current.Resources["Gray2"], Margin = new Thickness(0, 0, 0, 5) });
            }

            if (benefit.HasTitle)
            {
                layout.Children.Add(new Label
                {
                    Text = benefit.Title,
                    TextColor = Color.Black,
                    FontAttributes = FontAttributes.Bold,
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                    Margin = new Thickness(0, 10, 0, 0)
                });
            }

            // Name is the only expanding child of this row, so it pushes Value and Tier2Value to
            // the right end; without a name, End alone does not move children along a horizontal
            // stack and they start at the left.
            var values = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 10 };
            if (benefit.HasName)
            {
                values.Children.Add(new Label { Text = benefit.Name, TextColor = Color.Black, HorizontalOptions = LayoutOptions.StartAndExpand });
            }
            // Value is added whether or not it has content.
            values.Children.Add(new Label { Text = benefit.Value, TextColor = Color.Black, FontAttributes = FontAttributes.Bold, HorizontalOptions = LayoutOptions.End });
            if (benefit.HasTier2Value)
            {
                values.Children.Add(new Label { Text = benefit.Tier2Value, TextColor = (Color)Application.Current.Resources["Gray7"], HorizontalOptions = LayoutOptions.End });
            }
            layout.Children.Add(values);

            if (benefit.HasDescription)
            {
                layout.Children.Add(new Label
                {
                    Text = benefit.Description,
                    TextColor = (Color)Application.Current.Resources["ParagraphTextColor"],
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
                });
            }

            Content = layout;
        }
    }
}
