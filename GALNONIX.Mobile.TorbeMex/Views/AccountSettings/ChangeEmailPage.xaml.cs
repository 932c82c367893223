/*
 * Hands the page's navigation and title to its view model, then has the view model load its data
 * each time the page appears.
 */
using System;
using GALNONIX.Mobile.TorbeMex.ViewModels.AccountSettings;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALNONIX.Mobile.TorbeMex.Views.AccountSettings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangeEmailPage : BaseContentPage
    {
        public ChangeEmailPage()
        {
            InitializeComponent();

            viewModel.Navigation = Navigation;
            // Read after InitializeComponent, so a Title set in the page's XAML is already
            // applied.
            viewModel.HeaderText = Title;

            // Fires on every appearance, including returning from another page, so the data
            // reloads each time.
            Appearing += async (s, e) => await viewModel.LoadAsync();
        }
    }
}
