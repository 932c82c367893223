/*
 * Sets up the password-reset page, passes its navigation and title to the view model, and reloads
 * the view model's data every time the page appears.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALNONIX.Mobile.TorbeMex.Views.PasswordReset
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResetPage : BaseContentPage
    {
        public ResetPage()
        {
            InitializeComponent();
            viewModel.Navigation = Navigation;
            // Read after InitializeComponent, so a Title set in the XAML is the value copied.
            viewModel.HeaderText = Title;

            Appearing += async (s, e) =>
            {
                await viewModel.LoadAsync();
            };
        }
    }
}
