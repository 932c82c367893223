/*
 * Backs the email-and-password login screen and decides whether to offer biometric login. Login
 * and Password validate themselves on each change. The login command revalidates, authenticates,
 * starts the session and saves the credentials to the secure cache that the biometric scan later
 * reads, then moves to RedirectPage. On load, an active access token skips the screen; otherwise
 * GetShouldUseBiometricLoginAsync sets ShowBiometricLogin. Other commands push the registration,
 * password reset, contact or biometric pages, and ten logo taps show build details.
 */
using GALNONIX.Api.Members.Contracts;
using GALNONIX.Api.Notifications.Contracts;
using GALNONIX.Mobile.TorbeMex.Helpers;
using GALNONIX.Mobile.TorbeMex.Services;
using GALNONIX.Mobile.TorbeMex.Views;
using GALNONIX.Mobile.TorbeMex.Views.Contact;
using GALNONIX.Mobile.TorbeMex.Views.Login;
using GALNONIX.Mobile.TorbeMex.Views.PasswordReset;
using GALNONIX.Mobile.TorbeMex.Views.Register;
using GALNONIX.Mobile.Shared;
using GALNONIX.Mobile.Shared.Helpers;
using GALNONIX.Mobile.Shared.Models;
using GALNONIX.Mobile.Shared.Services;
using GALNONIX.Mobile.Shared.ViewModels;
using Microsoft.AppCenter;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.Login
{
    public class LoginPageViewModel : BaseNavBarFormViewModel
    {
        private string login;
        private string loginValidationError;
        private bool isLoginValidationError;
        private string password;
        private string passwordValidationError;
        private bool isPasswordValidationError;
        private bool showBiometricLogin;
        /// <summary>
        /// Counts logo taps toward the diagnostic toast and is reset to 0 after each toast.
        /// </summary>
        private int logoClickCounter = 0;

        private readonly IBiometrics biometrics = DependencyService.Get<IBiometrics>();
        private readonly UserAnalytics userAnalytics = DependencyService.Get<UserAnalytics>();
        private readonly IAuthenticationService authenticationService = DependencyService.Get<IAuthenticationService>();
        private readonly UnsecurePersistentCache unsecureCache = DependencyService.Get<UnsecurePersistentCache>();
        private readonly SecurePersistentCache secureCache = DependencyService.Get<SecurePersistentCache>();

        public LoginPageViewModel()
        {
        }

        public string Login
        {
            get { return this.login; }
            set
            {
                // Validation runs after every assignment, so the error text updates as the user
                // types.
                this.SetProperty(ref this.login, value);
                ValidateLogin();
            }
        }

        public string LoginValidationError
        {
            get { return this.loginValidationError; }
            private set { this.SetProperty(ref this.loginValidationError, value); }
        }

        public bool IsLoginValidationError
        {
            get { return this.isLoginValidationError; }
            private set { this.SetProperty(ref this.isLoginValidationError, value); }
        }

        public string Password
        {
            get { return this.password; }
            set
            {
                this.SetProperty(ref this.password, value);
                ValidatePassword();
            }
        }

        public string PasswordValidationError
        {
            get { return this.passwordValidationError; }
            private set { this.SetProperty(ref this.passwordValidationError, value); }
        }

        public bool IsPasswordValidationError
        {
            get { return this.isPasswordValidationError; }
            private set { this.SetProperty(ref this.isPasswordValidationError, value); }
        }

        /// <summary>
        /// Runs both validations again so that fields never edited are also checked; the form is
        /// valid only when both messages are null or whitespace.
        /// </summary>
        public override bool IsValid()
        {
            ValidateLogin();
            ValidatePassword();

            return string.IsNullOrWhiteSpace(this.LoginValidationError)
                   && string.IsNullOrWhiteSpace(this.PasswordValidationError);
        }

        public bool ShowBiometricLogin
        {
            get { return this.showBiometricLogin; }
            private set { this.SetProperty(ref this.showBiometricLogin, value); }
        }

        /// <summary>
        /// Each of these expression-bodied properties returns a new Command on every read.
        /// </summary>
        public ICommand OnRegisterClicked => new Command(async () =>
        {
            await this.Navigation.PushAsync(new RegisterPage());
        });

        public ICommand OnPasswordRecoveryClicked => new Command(async () =>
        {
            await this.Navigation.PushAsync(new RequestResetPage());
        });

        public ICommand OnCustomerServiceClicked => new Command(async () =>
        {
            await this.Navigation.PushAsync(new PreLoginContactPage());
        });

        public ICommand OnBiometricLoginClicked => new Command(async () =>
        {
            await this.Navigation.PushAsync(new BiometricScanPage());
        });

        public ICommand OnNotBiometricLoginClicked => new Command(() =>
        {
            // Turns biometric login off persistently and hides the option;
            // GetShouldUseBiometricLoginAsync then returns false on later loads.
            this.unsecureCache.UseBiometrics = false;
            this.unsecureCache.Flush();
            this.ShowBiometricLogin = false;
        });

        public ICommand OnLoginClicked => new Command(async () =>
        {
            // Follows the same pattern as the biometric page: Error takes the result's message
            // first, and an error is tracked under the given name and ends loading.
            bool IsError(string errorName, IError error)
            {
                this.Error = error.UserFriendlyError;

                if (!GALNONIX.Mobile.Shared.Models.Error.IsError(error))
                {
                    return false;
                }

                this.userAnalytics.Track(AnalyticsEvent.LoginError, (errorName, error.UserFriendlyError));
                this.IsLoading(false);
                return true;
            }

            this.IsLoading(true);

            this.Error = null;

            // Invalid input stops here; IsValid has already set the field messages.
            if (!this.IsValid())
            {
                this.IsLoading(false);
                return;
            }

            var loginResult = await this.authenticationService.LoginAsync(this.Login, this.Password);

            if (IsError("loginResult", loginResult))
            {
                return;
            }

            // When a different account signs in than last time, its email is stored and the push
            // registration prompt time is set one minute in the past, so a login at 10:00 stores
            // 09:59, which is already earlier than now.
            if (this.unsecureCache.LoginEmail != this.Login)
            {
                this.unsecureCache.LoginEmail = this.Login;
                this.unsecureCache.NextShowPushNotificationRegistrationDateTime = DateTime.Now.AddMinutes(-1);
                this.unsecureCache.Flush();
            }

            var session = DependencyService.Get<Session>();
            var initializeSessionResult = await session.InitializeAsync(loginResult.Model.AccessToken, loginResult.Model.AccessTokenExpiration);

            if (IsError("initializeSessionResult", initializeSessionResult))
            {
                return;
            }

            var expiration = session.PasswordExpiration;

            // The credentials are saved with this expiration, so a session without one throws
            // instead of continuing.
            if (!expiration.HasValue)
            {
                throw new Exception("Session password expiration was expected to be not null.");
            }

            // Tags App Center telemetry with the active user id, or with null when there is none.
            AppCenter.SetUserId(session.ActiveUserId?.ToString());

            // Stores the login, password and expiration; the biometric page reads them back, and
            // IsSavedPasswordExpiredAsync compares against the expiration.
            await this.secureCache.SaveCredentials(this.Login, this.Password, session.PasswordExpiration.Value);

            this.userAnalytics.Track(AnalyticsEvent.Login, ("login", this.Login), ("type", "default"));

            Application.Current.MainPage = new RedirectPage();

            this.IsLoading(false);
        });

        public Command OnLogoClicked => new Command(() =>
        {
            this.logoClickCounter += 1;

            // The toast shows on the 10th tap and the counter restarts, so taps 20 and 30 show it
            // again.
            if (this.logoClickCounter >= 10)
            {
                var launcher = DependencyService.Get<Launcher>();
                // A missing IAppInfo or IAppConfig leaves an empty part in the message instead of
                // throwing.
                var version = DependencyService.Get<IAppInfo>()?.GetAppVersion();
                var api = DependencyService.Get<IAppConfig>()?.ApiUri;

                launcher.Toast($"ver: {version}, api: {api}");
                this.logoClickCounter = 0;
            }
        });

        protected override async Task CustomLoadAsync()
        {
            // An active access token means the user is already logged in, so the screen is
            // replaced at once.
            if (dependencyService.Get<Session>().HasActiveAccessToken())
            {
                this.userAnalytics.Track(AnalyticsEvent.Ui, ("HasActiveAccessToken", "true"));
                Application.Current.MainPage = new RedirectPage();
                return;
            }

            var shouldUseBiometricLoginResult = await this.GetShouldUseBiometricLoginAsync();

            // When Validate rejects the result, its message is shown and ShowBiometricLogin keeps
            // its previous value.
            if (!Validate(shouldUseBiometricLoginResult))
            {
                this.Error = shouldUseBiometricLoginResult.UserFriendlyError;
                return;
            }

            this.ShowBiometricLogin = shouldUseBiometricLoginResult.Model;

            // A reason left by the biometric page is shown only when biometric login is still
            // offered.
            if (this.ShowBiometricLogin && !string.IsNullOrWhiteSpace(this.biometrics.InvalidatedReason))
            {
                this.Error = this.biometrics.InvalidatedReason;
            }
        }

        /// <summary>
        /// Runs four checks in order and stops at the first failure: biometrics enabled in
        /// settings, device support, saved password not expired, and credentials held in the secure
        /// cache. Only the expired case carries a message; every failure returns false, and passing
        /// all four returns true.
        /// </summary>
        private async Task<Errorable<bool>> GetShouldUseBiometricLoginAsync()
        {
            if (!DependencyService.Get<UnsecurePersistentCache>().UseBiometrics)
            {
                return new Errorable<bool>(false);
            }

            if (!DependencyService.Get<IBiometrics>().DeviceSupportsBiometrics)
            {
                return new Errorable<bool>(false);
            }

            if (await IsSavedPasswordExpiredAsync())
            {
                return new Errorable<bool>(false)
                {
                    UserFriendlyError =
                        "Your password has expired. Please log in using your email and password before re-enabling biometric login."
                };
            }

            if (!await this.dependencyService.Get<SecurePersistentCache>().GetIsSecureCachePersisted())
            {
                return new Errorable<bool>(false);
            }

            return new Errorable<bool>(true);
        }

        private async Task<bool> IsSavedPasswordExpiredAsync()
        {
            var expiration = await this.dependencyService.Get<SecurePersistentCache>().GetPasswordExpirationDateTime();

            // A missing stored expiration counts as not expired.
            if (expiration == null)
            {
                return false;
            }

            // Compares in local time: an expiration of 09:00 checked at 09:01 gives true, and
            // equal times give false.
            return DateTime.Now > expiration.Value;
        }

        private void ValidateLogin()
        {
            // The flag mirrors whether the helper returned a non-blank message.
            this.LoginValidationError = ValidationHelpers.GetEmailValidationError(this.Login);
            this.IsLoginValidationError = !string.IsNullOrWhiteSpace(this.LoginValidationError);
        }

        private void ValidatePassword()
        {
            // nameof(Password) passes the text Password to the helper for use in its message.
            this.PasswordValidationError = ValidationHelpers.GetRequiredValidationError(this.Password, nameof(Password));
            this.IsPasswordValidationError = !string.IsNullOrWhiteSpace(this.PasswordValidationError);
        }
    }
}
