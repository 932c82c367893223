/*
 * Sets up a page whose view model gets the page's navigation and reloads each time the page
 * appears.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GALNONIX.Mobile.TorbeMex.ViewModels.Login;

namespace GALNONIX.Mobile.TorbeMex.Views.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmailConfirmationPage : BaseContentPage
    {
        public EmailConfirmationPage()
        {
            InitializeComponent();

            viewModel.Navigation = this.Navigation;

            // Appearing fires on every appearance, not just the first, so LoadAsync can run
            // repeatedly.
            Appearing += async (s, e) => await viewModel.LoadAsync();
        }

    }
}
