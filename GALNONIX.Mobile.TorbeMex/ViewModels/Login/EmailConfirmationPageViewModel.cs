/*
 * Handles the email confirmation prompt. Both buttons push the next confirmation prompt one hour
 * ahead in the unsecure cache. Resend then sets the theme from the member record and asks the
 * registration service to resend the email before redirecting, while skip redirects at once.
 */
using GALNONIX.Mobile.TorbeMex.Helpers;
using GALNONIX.Mobile.TorbeMex.Services;
using GALNONIX.Mobile.Shared;
using GALNONIX.Mobile.Shared.Helpers;
using System.Windows.Input;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.Login
{
    public class EmailConfirmationPageViewModel : BaseNavBarViewModel
    {
        public EmailConfirmationPageViewModel()
        {
            this.ShowHeader = false;
            this.ShowFooter = false;
        }

        public ICommand OnResendClicked => new Command(async () =>
        {
            this.IsLoading = true;

            DelayNextConfirmation();

            var registrationService = this.dependencyService.Get<IRegistrationService>();
            var memberDetailsService = dependencyService.Get<IMemberDetailsService>();
            var session = dependencyService.Get<Session>();
            var themer = DependencyService.Get<Themer>();

            var memberResult = await memberDetailsService.GetMobileMemberAsync(session.AccessToken, session.ActiveMemberNumber);
            var member = memberResult.Model;
            themer.CurrentThemeType = member.GetThemeType();

            // The app name sent with the resend request is chosen by IsSytato.
            var app = IsSytato ? "SYTATO" : "GALNONIX";
            var result = await registrationService.ResendConfirmationAsync(session.AccessToken, app);

            // When Validate rejects the result, the command stops here and the page stays.
            if (!this.Validate(result))
            {
                return;
            }

            Application.Current.MainPage = new NavigationPage(new Views.RedirectPage());

            this.IsLoading = false;
        });

        public ICommand OnSkipClicked => new Command(() =>
        {
            DelayNextConfirmation();

            // Unlike resend, the redirect page is set without a NavigationPage wrapper.
            Application.Current.MainPage = new Views.RedirectPage();
        });

        private void DelayNextConfirmation()
        {
            var cache = this.dependencyService.Get<UnsecurePersistentCache>();
            // Uses local time: called at 14:00, it stores 15:00. Flush persists the change.
            cache.NextVerifyEmailDateTime = System.DateTime.Now.AddHours(1);
            cache.Flush();
        }
    }
}
