using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using GALNONIX.Mobile.TorbeMex.ViewModels.AccountSettings;

namespace GALNONIX.Mobile.TorbeMex.Views.AccountSettings
{
	/// <summary>Shown as the new root page once the recovery phone is confirmed; Continue goes on as after logging in.</summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RecoveryPhoneSuccessPage : BaseContentPage
	{
		public RecoveryPhoneSuccessPage()
		{
			InitializeComponent ();
			viewModel.Navigation = Navigation;

			this.FirstAppearing += async (s, e) =>
			{
				await viewModel.LoadAsync();
			};
		}

		private void OnContinueClicked(object sender, EventArgs e)
		{
			// Replacing MainPage drops the whole navigation stack, so Back cannot return to the
			// confirmation steps.
			Application.Current.MainPage = new RedirectPage();
		}
	}
}
