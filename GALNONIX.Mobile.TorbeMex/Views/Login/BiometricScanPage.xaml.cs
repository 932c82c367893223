/*
 * Page that gives its view model the page's navigation and has it load data whenever the page
 * appears.
 */
using System;
using GALNONIX.Mobile.TorbeMex.ViewModels.Login;
using GALNONIX.Mobile.Shared;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GALNONIX.Mobile.Shared.Controls;

namespace GALNONIX.Mobile.TorbeMex.Views.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BiometricScanPage : BaseContentPage
    {
        public BiometricScanPage()
		{
			InitializeComponent ();

			viewModel.Navigation = Navigation;

			// Runs on every appearance, so LoadAsync repeats each time the user returns here.
			Appearing += async (s, e) =>
			{
				await viewModel.LoadAsync();
			};
		}
    }
}
