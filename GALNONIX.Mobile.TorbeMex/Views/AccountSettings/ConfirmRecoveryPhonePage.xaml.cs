/*
 * Builds the page, gives its view model the page's navigation, title and the phone's last four
 * digits, then loads the view model on every appearance.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GALNONIX.Mobile.TorbeMex.ViewModels.AccountSettings;
using GALNONIX.Mobile.TorbeMex.Helpers;

namespace GALNONIX.Mobile.TorbeMex.Views.AccountSettings {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmRecoveryPhonePage : BaseContentPage
    {
        public ConfirmRecoveryPhonePage(string lastFourDigitsOfPhone)
        {
            InitializeComponent();

            viewModel.Navigation = Navigation;
            // Title is read after InitializeComponent, so it holds whatever value the XAML set.
            viewModel.HeaderText = Title;
            viewModel.LastFourDigits = lastFourDigitsOfPhone;

            Appearing += async (s, e) => await viewModel.LoadAsync();
        }
    }
}
