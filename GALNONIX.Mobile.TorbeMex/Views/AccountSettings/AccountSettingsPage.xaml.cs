/*
 * Code-behind for the account settings page: it builds the page from XAML, gives the view model
 * the page's navigation, and reloads the view model every time the page appears.
 */
using System;
using GALNONIX.Mobile.TorbeMex.Controls;
using GALNONIX.Mobile.TorbeMex.ViewModels.AccountSettings;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALNONIX.Mobile.TorbeMex.Views.AccountSettings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccountSettingsPage : BaseContentPage
    {
        public AccountSettingsPage()
        {
            InitializeComponent();

            viewModel.Navigation = Navigation;
#pragma warning disable 4014
            // Runs on every appearance, not just the first, so the data reloads when the user
            // returns to this page.
            Appearing += async (s, e) => await viewModel.LoadAsync();
#pragma warning restore 4014
        }
    }
}
