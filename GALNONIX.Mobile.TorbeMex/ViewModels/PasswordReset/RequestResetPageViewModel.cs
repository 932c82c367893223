/*
 * Drives the first step of a password reset. The user enters an email address or phone number,
 * which is checked on every edit and again on submit, then sent to the authentication service to
 * request a verification code. On success the page pushes ResetPage, where the code and new
 * password are entered. The skip command pushes the same page without making a request. Loading
 * state and Error are set around the request so the view can show progress and the service's
 * message.
 */
using System.Windows.Input;
using Xamarin.Forms;
using GALNONIX.Api.Identity.Contracts;
using GALNONIX.Mobile.TorbeMex.Views.Contact;
using GALNONIX.Mobile.TorbeMex.Views.Login;
using GALNONIX.Mobile.Shared;
using GALNONIX.Mobile.TorbeMex.Services;
using GALNONIX.Mobile.Shared.Models;
using GALNONIX.Mobile.Shared.Services;
using GALNONIX.Mobile.TorbeMex.Helpers;
using GALNONIX.Mobile.TorbeMex.Views.PasswordReset;
using GALNONIX.Mobile.Shared.ViewModels;
using System.Threading.Tasks;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.PasswordReset
{
    public partial class RequestResetPageViewModel : BaseNavBarFormViewModel
    {
        public RequestResetPageViewModel()
        {
            ShowFooter = false;
        }

        #region Commands

        public virtual ICommand OnLoginClick
        {
            get
            {
                return new Command(async () => {
					await Navigation.AsyncPopAllTo(new LoginPage());
                });
            }
        }

        #endregion
    }

    //form implementation
    public partial class RequestResetPageViewModel
    {
        private readonly UserAnalytics userAnalytics = DependencyService.Get<UserAnalytics>();
        private readonly IAuthenticationService authenticationService = DependencyService.Get<IAuthenticationService>();

        public string EmailOrPhone
        {
            get { return emailOrPhone; }
            set
            {
                SetProperty(ref emailOrPhone, value);
                // Validating in the setter keeps the error message in step with each edit, not
                // only on submit.
                ValidateEmailOrPhone();
            }
        }
        private string emailOrPhone;

        public PasswordResetMethod PasswordResetMethod
        {
            get { return passwordResetMethod; }
            set { SetProperty(ref passwordResetMethod, value); }
        }
        private PasswordResetMethod passwordResetMethod;

        private void ValidateEmailOrPhone()
        {
            // Input passes if it is a valid phone number or a valid email. A null phone error
            // means success and clears the message; otherwise the email check decides. For
            // example, an entry that fails the phone check but is a well-formed address ends with
            // a null error.
            EmailOrPhoneValidationError = ValidationHelpers.GetPhoneNumberValidationError(EmailOrPhone, true) == null ? null : ValidationHelpers.GetEmailValidationError(EmailOrPhone);
            // Every validation resets the method to Unknown, including the one IsValid runs just
            // before the request.
            PasswordResetMethod = PasswordResetMethod.Unknown;
        }

        public string EmailOrPhoneValidationError
        {
            get { return emailOrPhoneValidationError; }
            set { SetProperty(ref emailOrPhoneValidationError, value); }
        }
        private string emailOrPhoneValidationError;

        public override bool IsValid()
        {
            ValidateEmailOrPhone();
            // Whitespace-only error text also counts as valid.
            return string.IsNullOrWhiteSpace(EmailOrPhoneValidationError);
        }

        public ICommand OnSubmitClicked
        {
            get
            {
                return new Command(async () =>
				{
                    IsLoading(true);
                    Error = null;

                    // Loading is switched off before the early return because the closing
                    // IsLoading(false) is not reached on this path.
                    if (!IsValid())
                    {
                        IsLoading(false);
                        return;
                    }

                    // Because IsValid has just run, PasswordResetMethod is Unknown here. Only the
                    // value sent is trimmed; the analytics calls below record the text as typed.
                    Errorable<EmptyResponse> response = await authenticationService.RequestPasswordResetAsync(EmailOrPhone.Trim(), PasswordResetMethod);

                    // Error is taken from the response before branching, so the view shows
                    // whatever message the response carries in either case.
                    Error = response.UserFriendlyError;

                    if (response.IsError())
                    {
                        userAnalytics.Track(AnalyticsEvent.PasswordResetError, ("email", EmailOrPhone), ("error", response.UserFriendlyError));
                    }
                    else
                    {
                        userAnalytics.Track(AnalyticsEvent.PasswordResetVerificationCodeSent, ("email", EmailOrPhone));
                        // Navigation is awaited before loading is cleared, so the loading state
                        // lasts until ResetPage has been pushed.
                        await NavigateToNextStep();
                    }

                    IsLoading(false);
                });
            }
        }

        public ICommand OnSkipClicked
        {
            get
            {
                return new Command(async () =>
                {
                    // Moves on to the code entry page without requesting a new code.
                    await NavigateToNextStep();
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

        private async Task NavigateToNextStep()
        {
            // The second argument asks for an animated push.
            await Navigation.PushAsync(new ResetPage(), true);
        }
    }
}
