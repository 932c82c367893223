/*
 * Passes the page's navigation and title to its view model, then reloads the model whenever the
 * page appears.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using GALNONIX.Mobile.Shared.Controls;
using GALNONIX.Mobile.TorbeMex.ViewModels.AccountSettings;
using GALNONIX.Mobile.TorbeMex.ViewModels;

namespace GALNONIX.Mobile.TorbeMex.Views.AccountSettings
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NotificationPreferenceTransitionPage : BaseContentPage
	{
		public NotificationPreferenceTransitionPage()
		{
			InitializeComponent();
			viewModel.Navigation = Navigation;
			// Read after InitializeComponent, so a Title set in the XAML is what gets copied.
			viewModel.HeaderText = Title;

			this.Appearing += async (s, e) =>
			{
				await viewModel.LoadAsync();
			};
		}
	}
}
