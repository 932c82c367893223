/*
 * Connects the push notification settings page to its view model: the view model gets the page's
 * Navigation, loads on FirstAppearing, and does the saving whenever the page's save click handler
 * runs.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using GALNONIX.Mobile.TorbeMex.ViewModels.AccountSettings;

namespace GALNONIX.Mobile.TorbeMex.Views.AccountSettings
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PushNotificationSettingsPage : BaseContentPage
	{
		public PushNotificationSettingsPage()
		{
			InitializeComponent ();
			viewModel.Navigation = Navigation;

			this.FirstAppearing += async (s, e) =>
			{
				await viewModel.LoadAsync();
			};
		}

		private async void OnSaveClicked(object sender, EventArgs e)
		{
			await viewModel.SaveAsync(sender, e);
		}
	}
}
