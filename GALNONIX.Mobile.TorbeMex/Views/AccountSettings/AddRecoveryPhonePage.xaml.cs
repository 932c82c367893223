/*
 * Page that passes its navigation and title to its view model and reloads that view model whenever
 * the page appears.
 */
using GALNONIX.Mobile.TorbeMex.ViewModels.AccountSettings;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALNONIX.Mobile.TorbeMex.Views.AccountSettings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddRecoveryPhonePage : BaseContentPage
	{
        public AddRecoveryPhonePage ()
		{
			InitializeComponent();

            this.viewModel.Navigation = this.Navigation;
            // Runs after InitializeComponent, so a Title set in the XAML is the one copied.
            this.viewModel.HeaderText = this.Title;

            this.Appearing += async (s, e) => await this.viewModel.LoadAsync();
        }
	}
}
