/*
 * Drives the second step of a password reset. The user enters the verification code plus a new
 * password twice; each field is validated as it changes, and all three are checked again on
 * submit. A valid form is sent to the authentication service. Success goes to ResetSuccessPage;
 * failure keeps the user on the page with the service's message in Error. Resending a code pops
 * back to the page that pushed this one, which is RequestResetPage when reached through its submit
 * or skip command.
 */
using System.Text.RegularExpressions;
using System.Windows.Input;
using Xamarin.Forms;
using GALNONIX.Mobile.TorbeMex.Services;
using GALNONIX.Mobile.TorbeMex.Views.Contact;
using GALNONIX.Mobile.TorbeMex.Views.Login;
using GALNONIX.Mobile.Shared;
using GALNONIX.Mobile.Shared.Models;
using GALNONIX.Mobile.Shared.Services;
using GALNONIX.Mobile.Shared.ViewModels;
using GALNONIX.Mobile.TorbeMex.Helpers;
using GALNONIX.Mobile.TorbeMex.Views.PasswordReset;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.PasswordReset
{
    public partial class ResetPageViewModel : BaseNavBarFormViewModel
    {
        public ResetPageViewModel()
        {
            ShowFooter = false;
        }

        #region Commands

        public virtual ICommand OnLoginClick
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

    public partial class ResetPageViewModel
    {
        private readonly UserAnalytics userAnalytics = DependencyService.Get<UserAnalytics>();
        private readonly IAuthenticationService authenticationService = DependencyService.Get<IAuthenticationService>();

        public string Code
        {
            get { return code; }
            set
            {
                SetProperty(ref code, value);
                // The code is rechecked on every change so CodeValidationError follows what is
                // typed.
                ValidateCode();
            }
        }
        private string code;

        private void ValidateCode()
        {
            // Checks run in order and the first failure wins: null, then any non-digit character,
            // then length. For example, "1234-567" reports digits only, "1234567" reports the
            // length, and an empty string passes the pattern but fails the length check. The .NET
            // \d class also matches decimal digits from other scripts.
            if(Code == null)
                CodeValidationError = "Verification code is required.";
            else if (Regex.IsMatch(Code, @"[^\d]+"))
                CodeValidationError = "Verification code must be digits only.";
            else if(Code.Length != 8)
                CodeValidationError = "Verification code must be 8 digits long.";
            else
                CodeValidationError = null;
        }
        
        public string CodeValidationError
        {
            get { return codeValidationError; }
            set { SetProperty(ref codeValidationError, value); }
        }
        private string codeValidationError;

        public string Password {
            get { return password; }
            set {
                SetProperty(ref password, value);
                // Only the password's own rules are checked here. The confirmation is not
                // rechecked when Password changes, so an earlier mismatch message can remain until
                // ConfirmPassword changes or IsValid runs.
                ValidatePassword();
            }
        }
        private string password;

        private void ValidatePassword()
        {
            PasswordValidationError = ValidationHelpers.GetPasswordValidationError(Password);
        }
        
        public string PasswordValidationError {
            get { return passwordValidationError; }
            set { SetProperty(ref passwordValidationError, value); }
        }
        private string passwordValidationError;
        
        public string ConfirmPassword {
            get { return confirmPassword; }
            set {
                SetProperty(ref confirmPassword, value);
                ValidateConfirmPassword();
            }
        }
        private string confirmPassword;

        private void ValidateConfirmPassword()
        {
            // The confirmation is compared with whatever Password holds at this moment.
            ConfirmPasswordValidationError = ValidationHelpers.GetConfirmPasswordValidationError(ConfirmPassword, Password);
        }
        
        public string ConfirmPasswordValidationError {
            get { return confirmPasswordValidationError; }
            set { SetProperty(ref confirmPasswordValidationError, value); }
        }
        private string confirmPasswordValidationError;

        public override bool IsValid()
        {
            // All three validators run before their results are combined, so every field shows its
            // error at once instead of stopping at the first failure.
            ValidateCode();
            ValidatePassword();
            ValidateConfirmPassword();

            return string.IsNullOrWhiteSpace(CodeValidationError) &&
                   string.IsNullOrWhiteSpace(PasswordValidationError) &&
                   string.IsNullOrWhiteSpace(ConfirmPasswordValidationError);
        }

        public ICommand OnSubmitClicked
        {
            get
            {
                return new Command(async () =>
                {
                    IsLoading(true);
                    Error = null;

                    if (!IsValid())
                    {
                        // Loading is cleared here because the early return skips the final
                        // IsLoading(false).
                        IsLoading(false);
                        return;
                    }

                    // Values are sent as entered, without trimming. By this point the code is
                    // known to be exactly eight digits.
                    Errorable<EmptyResponse> errorableResetResponse = await authenticationService.PasswordResetAsync(Code, Password, ConfirmPassword);
                    // Set before branching so the view shows whatever message the response
                    // carries.
                    Error = errorableResetResponse.UserFriendlyError;

                    if (errorableResetResponse.IsError())
                    {
                        userAnalytics.Track(AnalyticsEvent.PasswordResetCompleteError, ("error", errorableResetResponse.UserFriendlyError));
                    }
                    else
                    {
                        userAnalytics.Track(AnalyticsEvent.PasswordResetComplete);
                        // Success moves to ResetSuccessPage through AsyncPopAllTo, the same helper
                        // used here to reach LoginPage.
                        await Navigation.AsyncPopAllTo(new ResetSuccessPage());
                    }

                    IsLoading(false);
                });
            }
        }

        public ICommand OnResendVerificationCode
        {
            get
            {
                return new Command(async () =>
                {
                    // Popping returns to the page that pushed this one, where submitting again
                    // requests a new code.
                    await Navigation.PopAsync(true);
                });
            }
        }

        public ICommand OnCustomerServiceClicked
        {
            get
            {
                return new Command(async () =>
                {
                    await Navigation.PushAsync(new PreLoginContactPage());
                });
            }
        }
    }
}
