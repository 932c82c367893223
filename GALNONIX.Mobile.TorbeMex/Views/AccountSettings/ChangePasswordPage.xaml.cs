/*
 * Builds the change-password screen, hands the page's navigation and title to its view model, and
 * reloads data whenever the page appears.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALNONIX.Mobile.TorbeMex.Views.AccountSettings
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ChangePasswordPage : BaseContentPage
	{
		public ChangePasswordPage()
		{
			InitializeComponent();
			
			// Bind the view model operations
			viewModel.Navigation = Navigation;
			// Title is read after InitializeComponent, so it carries the value the XAML markup
			// sets.
			viewModel.HeaderText = Title;

			Appearing += async (s, e) =>
			{
				// Appearing fires on every return to the page, so loading repeats each time.
				await viewModel.LoadAsync();
			};

		}
	}
}
