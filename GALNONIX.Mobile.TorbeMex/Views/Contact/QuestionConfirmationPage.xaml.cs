/*
 * Builds the confirmation page, hands the page's Navigation to its view model, and awaits the view
 * model's LoadAsync when FirstAppearing fires.
 */
using GALNONIX.Mobile.TorbeMex.ViewModels.Contact;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALNONIX.Mobile.TorbeMex.Views.Contact
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class QuestionConfirmationPage : BaseContentPage
	{
		public QuestionConfirmationPage()
		{
			InitializeComponent();

			viewModel.Navigation = Navigation;
			FirstAppearing += async (s, e) =>
			{
				await viewModel.LoadAsync();
			};
		}
	}
}
