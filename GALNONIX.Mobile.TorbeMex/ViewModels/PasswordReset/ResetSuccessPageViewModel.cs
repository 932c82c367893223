/*
 * Backs the page shown after a completed password reset: it hides the footer and offers one
 * command that returns to LoginPage through AsyncPopAllTo.
 */
using System.Windows.Input;
using Xamarin.Forms;
using GALNONIX.Mobile.TorbeMex.Helpers;
using GALNONIX.Mobile.TorbeMex.Views.Login;
using GALNONIX.Mobile.TorbeMex.Views.PasswordReset;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.PasswordReset
{
    public class ResetSuccessPageViewModel : BaseNavBarFormViewModel
    {
        public ResetSuccessPageViewModel()
        {
            ShowFooter = false;
        }

        #region Commands

        public ICommand OnLoginClicked
        {
            get
            {
                return new Command(async () =>
                {
					await Navigation.AsyncPopAllTo(new LoginPage());
                });
            }
        }

        #endregion

    }
}
