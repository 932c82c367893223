using System;
using GALNONIX.Mobile.TorbeMex.Helpers;
using GALNONIX.Mobile.TorbeMex.Views.Login;
using Xamarin.Forms.Xaml;

namespace GALNONIX.Mobile.TorbeMex.Views.Register
{
    /// <summary>Where a successful registration lands (the only page on the stack); Log In goes back to LoginPage.</summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegistrationSuccessfulPage : BaseContentPage
    {
        public RegistrationSuccessfulPage()
        {
            InitializeComponent();
        }

        private async void OnLoginClicked(object sender, EventArgs e)
        {
            // A new LoginPage is created each time, rather than going back to an existing one.
            await Navigation.AsyncPopAllTo(new LoginPage());
        }
    }
}
