/*
 * Handles the change-email form: password, new email and confirmation each validate as they
 * change, and submit revalidates all three before calling the authentication service with the
 * session email. A failure is tracked with the server's user-friendly message. Success is tracked
 * and the app's root page is replaced by the success page.
 */
using System.Windows.Input;
using GALNONIX.Mobile.Shared;
using GALNONIX.Mobile.Shared.Helpers;
using GALNONIX.Mobile.Shared.ViewModels;
using Xamarin.Forms;
using GALNONIX.Mobile.TorbeMex.Services;
using GALNONIX.Mobile.TorbeMex.Views.AccountSettings;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.AccountSettings
{
    public class ChangeEmailPageViewModel : BaseNavBarFormViewModel
    {
        /// <summary>
        /// These initializers run when the view model is built, so the session email is captured
        /// once and is null if no Session is registered.
        /// </summary>
        private readonly IAuthenticationService authenticationService = DependencyService.Get<IAuthenticationService>();
        private readonly UserAnalytics userAnalytics = DependencyService.Get<UserAnalytics>();
        private readonly string currentEmail = DependencyService.Get<Session>()?.CurrentEmail;

        private string password;
        private string passwordValidationError;
        private string newEmail;
        private string newEmailValidationError;
        private string confirmEmail;
        private string confirmEmailValidationError;

        public ChangeEmailPageViewModel()
        {
            ShowBackIcon = true;
            HeaderText = "Change Email";
        }

        public string Password
        {
            get => password;
            set
            {
                SetProperty(ref password, value);
                ValidatePassword();
            }
        }

        public string PasswordValidationError
        {
            get => passwordValidationError;
            set => SetProperty(ref passwordValidationError, value);
        }

        public string NewEmail
        {
            get => newEmail;
            set
            {
                SetProperty(ref newEmail, value);
                // Changing NewEmail revalidates only itself; the confirmation error keeps its last
                // result until ConfirmEmail changes or IsValid runs.
                ValidateEmail();
            }
        }

        public string NewEmailValidationError
        {
            get => newEmailValidationError;
            set => SetProperty(ref newEmailValidationError, value);
        }

        public string ConfirmEmail
        {
            get => confirmEmail;
            set
            {
                SetProperty(ref confirmEmail, value);
                ValidateConfirmEmail();
            }
        }

        public string ConfirmEmailValidationError
        {
            get => confirmEmailValidationError;
            set => SetProperty(ref confirmEmailValidationError,
                value);
        }

        private void ValidatePassword()
        {
            PasswordValidationError = ValidationHelpers.GetPasswordValidationError(Password);
        }

        private void ValidateEmail()
        {
            NewEmailValidationError = ValidationHelpers.GetEmailValidationError(NewEmail);
        }

        private void ValidateConfirmEmail()
        {
            // The confirmation is checked against the current NewEmail value, read at the moment
            // this runs.
            ConfirmEmailValidationError = ValidationHelpers.GetConfirmEmailValidationError(ConfirmEmail, NewEmail);
        }

        public override bool IsValid()
        {
            // All three run so that fields never edited also receive errors at submit time.
            ValidatePassword();
            ValidateEmail();
            ValidateConfirmEmail();

            return string.IsNullOrWhiteSpace(PasswordValidationError)
                   && string.IsNullOrWhiteSpace(NewEmailValidationError)
                   && string.IsNullOrWhiteSpace(ConfirmEmailValidationError);
        }

        public ICommand OnSubmitClicked => new Command(async () =>
        {
            // Loading is raised first and Error cleared so an old message does not linger; an
            // invalid form resets loading before returning.
            IsLoading(true);
            Error = null;

            if (!IsValid())
            {
                IsLoading(false);
                return;
            }

            // Arguments go in the order password, current email, new email, confirmation; the
            // confirmation is sent as typed.
            var response = await authenticationService.ChangeEmailAsync(Password, currentEmail, NewEmail, ConfirmEmail);

            Error = response.UserFriendlyError;
            if (GALNONIX.Mobile.Shared.Models.Error.IsError(response))
            {
                userAnalytics.Track(AnalyticsEvent.AccountSettingsChangeEmailError,
                    ("error", response.UserFriendlyError));
            }
            else
            {
                userAnalytics.Track(AnalyticsEvent.AccountSettingsChangeEmailSuccess);
                // A fresh NavigationPage as MainPage discards the whole navigation stack, so back
                // cannot return to this form.
                Application.Current.MainPage = new NavigationPage(new ChangeEmailSuccessPage());
            }

            IsLoading(false);
        });
    }
}
