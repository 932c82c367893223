/*
 * Confirms a recovery phone: the entered code is format-checked, then sent with the session email
 * to the authentication service. On success the event is tracked and the root page becomes the
 * recovery-phone success page. On error the failure is tracked under the add-recovery-phone error
 * event.
 */
using System.Windows.Input;
using GALNONIX.Api.Identity.Contracts;
using GALNONIX.Mobile.Shared;
using GALNONIX.Mobile.Shared.Helpers;
using GALNONIX.Mobile.Shared.ViewModels;
using Xamarin.Forms;
using GALNONIX.Mobile.TorbeMex.Services;
using GALNONIX.Mobile.TorbeMex.Views.AccountSettings;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.AccountSettings
{
    public class ConfirmRecoveryPhonePageViewModel : BaseNavBarFormViewModel
    {
        private readonly UserAnalytics userAnalytics = DependencyService.Get<UserAnalytics>();
        private readonly IAuthenticationService authenticationService = DependencyService.Get<IAuthenticationService>();

        /// <summary>
        /// Read once at construction; null when no Session is registered.
        /// </summary>
        private readonly string currentEmail = DependencyService.Get<Session>()?.CurrentEmail;

        private string recoveryCode;
        private string recoveryCodeValidationError;
        private string lastFourDigits;

        public ConfirmRecoveryPhonePageViewModel()
        {
            HeaderText = "Confirm Recovery Phone";
        }

        public string RecoveryCode
        {
            get => recoveryCode;
            set
            {
                SetProperty(ref recoveryCode, value);
                ValidateRecoveryCode();
            }
        }

        public string RecoveryCodeValidationError
        {
            get => recoveryCodeValidationError;
            set => SetProperty(ref recoveryCodeValidationError, value);
        }

        public string LastFourDigits
        {
            get => lastFourDigits;
            set => SetProperty(ref lastFourDigits, value);
        }

        private void ValidateRecoveryCode()
        {
            RecoveryCodeValidationError = ValidationHelpers.GetRecoveryCodeValidationError(RecoveryCode);
        }

        public override bool IsValid()
        {
            // Rerunning the check catches a code field that was never edited.
            ValidateRecoveryCode();

            return string.IsNullOrWhiteSpace(RecoveryCodeValidationError);
        }

        public ICommand OnSubmitClicked => new Command(async () =>
        {
            IsLoading(true);
            Error = null;

            if (!IsValid())
            {
                IsLoading(false);
                return;
            }

            var response = await authenticationService.ConfirmRecoveryPhoneAsync(
                new MobileConfirmRecoveryPhoneRequest
                {
                    Email = currentEmail,
                    RecoveryCode = RecoveryCode
                });

            Error = response.UserFriendlyError;
            // A missing Model replaces the server message with a fixed retry prompt; the branch
            // below still decides success from IsError(response), and analytics gets the server's
            // message, not this one.
            if (response.Model == null)
            {
                Error = "Invalid recovery code, please try again";
            }

            if (GALNONIX.Mobile.Shared.Models.Error.IsError(response))
            {
                userAnalytics.Track(AnalyticsEvent.AccountSettingsAddRecoveryPhoneError,
                    ("error", response.UserFriendlyError));
            }
            else
            {
                userAnalytics.Track(AnalyticsEvent.AccountSettingsAddRecoveryPhoneSuccess);
                // Setting a new NavigationPage as MainPage drops every page behind it, including
                // the add-phone form.
                Application.Current.MainPage = new NavigationPage(new RecoveryPhoneSuccessPage());
            }

            IsLoading(false);
        });
    }
}
