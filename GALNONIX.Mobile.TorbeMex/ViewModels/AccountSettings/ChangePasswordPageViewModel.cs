/*
 * Handles the change-password form: old, new and confirm password each validate as they change,
 * and submit revalidates all three before sending them with the session email to the
 * authentication service. Failures are tracked with the server's user-friendly message. Success is
 * tracked and the root page is swapped for the success page.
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
    public class ChangePasswordPageViewModel : BaseNavBarFormViewModel
    {
        private readonly IAuthenticationService authenticationService = DependencyService.Get<IAuthenticationService>();
        private readonly UserAnalytics userAnalytics = DependencyService.Get<UserAnalytics>();
        /// <summary>
        /// Captured once at construction; null when no Session is registered.
        /// </summary>
        private readonly string currentEmail = DependencyService.Get<Session>()?.CurrentEmail;

        private string oldPassword;
        private string oldPasswordValidationError;
        private string newPassword;
        private string newPasswordValidationError;
        private string confirmPassword;
        private string confirmPasswordValidationError;

        public ChangePasswordPageViewModel()
        {
            ShowBackIcon = true;
            HeaderText = "Change Password";
        }

        public string OldPassword
        {
            get => oldPassword;
            set
            {
                SetProperty(ref oldPassword, value);
                ValidateOldPassword();
            }
        }

        public string OldPasswordValidationError
        {
            get => oldPasswordValidationError;
            set => SetProperty(ref oldPasswordValidationError, value);
        }

        public string NewPassword
        {
            get => newPassword;
            set
            {
                SetProperty(ref newPassword, value);
                // Only the new password is rechecked here, so the confirmation error keeps
                // comparing against the earlier value until ConfirmPassword changes or IsValid
                // runs.
                ValidateNewPassword();
            }
        }

        public string NewPasswordValidationError
        {
            get => newPasswordValidationError;
            set => SetProperty(ref newPasswordValidationError, value);
        }

        public string ConfirmPassword
        {
            get => confirmPassword;
            set
            {
                SetProperty(ref confirmPassword, value);
                ValidateConfirmPassword();
            }
        }

        public string ConfirmPasswordValidationError
        {
            get => confirmPasswordValidationError;
            set => SetProperty(ref confirmPasswordValidationError, value);
        }

        private void ValidateOldPassword()
        {
            OldPasswordValidationError = ValidationHelpers.GetPasswordValidationError(OldPassword);
        }

        private void ValidateNewPassword()
        {
            NewPasswordValidationError = ValidationHelpers.GetPasswordValidationError(NewPassword);
        }

        private void ValidateConfirmPassword()
        {
            // The confirmation is compared with NewPassword as it stands when this runs.
            ConfirmPasswordValidationError = ValidationHelpers.GetConfirmPasswordValidationError(ConfirmPassword, NewPassword);
        }

        public override bool IsValid()
        {
            // Each check reruns so an untouched field, whose setter never fired, still gets an
            // error before submit.
            ValidateOldPassword();
            ValidateNewPassword();
            ValidateConfirmPassword();

            return string.IsNullOrWhiteSpace(OldPasswordValidationError)
                   && string.IsNullOrWhiteSpace(NewPasswordValidationError)
                   && string.IsNullOrWhiteSpace(ConfirmPasswordValidationError);
        }

        public ICommand OnSubmitClicked => new Command(async () =>
        {
            // Error is cleared up front; the early return on invalid input also drops the loading
            // state.
            IsLoading(true);
            Error = null;

            if (!IsValid())
            {
                IsLoading(false);
                return;
            }

            // The call takes the session email first, then old, new and confirm passwords in that
            // order.
            var response = await authenticationService.ChangePasswordAsync(currentEmail, OldPassword, NewPassword, ConfirmPassword);

            // Whatever message the response holds is shown, whether or not IsError then treats it
            // as a failure.
            Error = response.UserFriendlyError;
            if (GALNONIX.Mobile.Shared.Models.Error.IsError(response))
            {
                userAnalytics.Track(AnalyticsEvent.AccountSettingsChangePasswordError,
                    ("error", response.UserFriendlyError));
            }
            else
            {
                userAnalytics.Track(AnalyticsEvent.AccountSettingsChangePasswordSuccess);
                // Replacing MainPage with a new NavigationPage removes the stack, so the user
                // cannot navigate back into the form.
                Application.Current.MainPage = new NavigationPage(new ChangePasswordSuccessPage());
            }

            IsLoading(false);
        });
    }
}
