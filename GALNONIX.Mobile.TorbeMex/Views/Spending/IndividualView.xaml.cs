/*
 * Builds one row with a person's name in capitals and a spending status. No amount shows
 * UNLIMITED, zero or below shows MET in the "Met" resource color, and otherwise it shows the
 * dollar amount left.
 */
using GALNONIX.Mobile.Shared;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALNONIX.Mobile.TorbeMex.Views.Spending
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IndividualView : ContentView
    {
        public IndividualView(string fullName, decimal? remaining)
        {
            InitializeComponent();

            // A blank name returns here, so both labels keep whatever the XAML gives them.
            if (string.IsNullOrWhiteSpace(fullName))
                return;

            individualNameLabel.Text = fullName.ToUpperInvariant();

            if (remaining == null)
                individualStatusLabel.Text = "UNLIMITED";
            else if (remaining <= 0)
            {
                individualStatusLabel.Text = "MET";
                individualStatusLabel.TextColor = (Color) Application.Current.Resources["Met"];
            }
            else
                individualStatusLabel.Text = $"{remaining.Value.ToDollarString()} LEFT";
        }
    }
}
