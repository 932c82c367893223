/*
 * Gives the view model this page's navigation and title, then reloads its data each time the page
 * appears.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GALNONIX.Mobile.Shared.Controls;
using GALNONIX.Mobile.TorbeMex.ViewModels.Login;


namespace GALNONIX.Mobile.TorbeMex.Views.Login
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BiometricRegistrationPage : BaseContentPage
	{
		public BiometricRegistrationPage()
		{
			InitializeComponent();

			this.viewModel.Navigation = this.Navigation;
			this.viewModel.HeaderText = this.Title;
			// Reloading runs on every appearance, including returns from pushed pages, not just on
			// first display.
			this.Appearing += async (s, e) => {
				await viewModel.LoadAsync();
			};
		}
	}
}
