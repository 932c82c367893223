/*
 * Shows one spending family: the constructor loads the XAML, then fills its labels and progress
 * bar from caller-supplied values.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALNONIX.Mobile.TorbeMex.Views.Spending
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FamilyView : ContentView
	{
        public FamilyView (string familyType, string familyStatus, decimal familyPercentComplete, string familySpent, string familyRemaining)
		{
			// Must run first, because the named labels and bar are only set once the XAML loads.
			InitializeComponent ();

            typeLabel.Text = familyType;
            statusLabel.Text = familyStatus;
            // The percentage becomes two-decimal text in the current culture, so 42.5 gives
            // "42.50".
            bar.PercentFull = familyPercentComplete.ToString("0.00");
            spentLabel.Text = familySpent;
            remainingValueLabel.Text = familyRemaining;
        }
	}
}
