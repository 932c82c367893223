/*
 * Builds the page from its XAML, then has the view model load its data each time the page is
 * shown.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GALNONIX.Mobile.TorbeMex.ViewModels.AccountSettings;
using GALNONIX.Mobile.TorbeMex.Helpers;

namespace GALNONIX.Mobile.TorbeMex.Views.AccountSettings {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangePasswordSuccessPage : BaseContentPage
    {
        public ChangePasswordSuccessPage()
        {
            InitializeComponent();

            // Appearing fires on every appearance, so returning to this page reloads the view
            // model.
            Appearing += async (s, e) => await viewModel.LoadAsync();
        }
    }
}
