/*
 * Runs a biometric unlock that replays saved credentials. The constructor wires every IBiometrics
 * callback to a handler here and starts scanning. The first success reads the stored login and
 * password from the secure cache and logs in, and each other outcome sets Error and may return to
 * the login page. A successful login starts the session, turns biometric login on in the unsecure
 * cache and moves to RedirectPage. A rejected stored password turns biometric login off and
 * records the reason on IBiometrics.InvalidatedReason.
 */
using GALNONIX.Mobile.TorbeMex.Services;
using GALNONIX.Mobile.TorbeMex.Views;
using GALNONIX.Mobile.Shared;
using GALNONIX.Mobile.Shared.Helpers;
using GALNONIX.Mobile.Shared.Models;
using GALNONIX.Mobile.Shared.Services;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using GALNONIX.Mobile.TorbeMex.ViewModels.Login;
using GALNONIX.Mobile.TorbeMex.Views.Login;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.Login
{
    public class BiometricScanPageViewModel : BaseNavBarFormViewModel
    {
        /// <summary>
        /// Set on the first success; any later OnSuccess call returns at once, so only one login
        /// runs per scan page.
        /// </summary>
        private DateTime? firstSuccessDate;

        private readonly IBiometrics biometrics = DependencyService.Get<IBiometrics>();
        private readonly UserAnalytics userAnalytics = DependencyService.Get<UserAnalytics>();
        private readonly Launcher launcher = DependencyService.Get<Launcher>();
        private readonly IAuthenticationService authenticationService = DependencyService.Get<IAuthenticationService>();

        private readonly SecurePersistentCache secureCache = DependencyService.Get<SecurePersistentCache>();
        private readonly UnsecurePersistentCache unsecureCache = DependencyService.Get<UnsecurePersistentCache>();
        private readonly IDeviceInfo deviceInfo = DependencyService.Get<IDeviceInfo>();

        public BiometricScanPageViewModel()
        {
            this.ShowHeader = false;
            this.ShowFooter = false;
            // Handlers are assigned before StartScan so that a result raised by the scan has a
            // handler to reach.
            biometrics.OnSuccess = this.OnSuccess;
            biometrics.OnAuthFailed = this.OnAuthFailed;
            biometrics.OnScanFailed = this.OnScanFailed;
            biometrics.OnUserCanceled = this.OnCanceled;
            biometrics.OnUsePassword = this.OnUsePassword;
            biometrics.OnKeyInvalidated = this.OnKeyInvalidated;
            biometrics.StartScan();
        }

        public async Task OnSuccess()
        {
            if (this.firstSuccessDate != null)
            {
                return;
            }

            // Set before the await, so a second success arriving while the login is still pending
            // is also ignored.
            this.firstSuccessDate = DateTime.Now;
            await this.OnFirstSuccess();
        }

        public async Task OnFirstSuccess()
        {
            // Copies the result's message into Error before checking it, so a successful result
            // also replaces any earlier message; on an error it tracks the named failure with type
            // biometric and stops loading.
            bool IsError(string errorName, IError error)
            {
                this.Error = error.UserFriendlyError;

                if (!GALNONIX.Mobile.Shared.Models.Error.IsError(error))
                {
                    return false;
                }

                this.userAnalytics.Track(AnalyticsEvent.LoginError, (errorName, error.UserFriendlyError), ("type", "biometric"));
                this.IsLoading(false);
                return true;
            }

            IsLoading(true);

            Error = null;
            string login = await this.secureCache.GetUserName();
            string password = await this.secureCache.GetPassword();
            var loginResult = await this.authenticationService.LoginAsync(login, password);

            // A failed login means the saved password no longer works: biometrics are turned off
            // and persisted, NextShowBiometricsRegistrationDateTime is set to now, and
            // OnKeyInvalidated cancels the scan and shows the message.
            if (IsError("loginError", loginResult))
            {
                this.unsecureCache.UseBiometrics = false;
                this.unsecureCache.NextShowBiometricsRegistrationDateTime = DateTime.Now;
                this.unsecureCache.Flush();
                OnKeyInvalidated("Stored password was incorrect; it may have been changed. Please log in using your email and password.");
                return;
            }

            // Clearing InvalidatedReason stops the login page from showing an old invalidation
            // message.
            this.unsecureCache.UseBiometrics = true;
            this.unsecureCache.NextShowBiometricsRegistrationDateTime = null;
            this.biometrics.InvalidatedReason = null;
            this.unsecureCache.Flush();

            var session = DependencyService.Get<Session>();
            var initializeSessionResult = await session.InitializeAsync(loginResult.Model.AccessToken, loginResult.Model.AccessTokenExpiration);

            // On session failure the page stays here with the error shown, and biometric login
            // stays enabled.
            if (IsError("initializeSessionError", initializeSessionResult))
            {
                return;
            }

            this.userAnalytics.Track(AnalyticsEvent.Login, ("login", login), ("type", "biometric"));

            Application.Current.MainPage = new RedirectPage();

            IsLoading(false);
        }

        public void OnAuthFailed(string message)
        {
            this.Error = message;
            this.userAnalytics.Track(AnalyticsEvent.LoginError, ("loginError", message), ("type", "biometric"), ("biometricType", "OnAuthFailed"));
            Application.Current.MainPage = new NavigationPage(new LoginPage());

        }

        public void OnScanFailed(string message)
        {
            this.Error = message;
        }

        public void OnCanceled(string message)
        {
            if (this.biometrics.IsScanning)
            {
                this.biometrics.CancelScan();
            }
            this.Error = "Scan was cancelled.";
            Application.Current.MainPage = new NavigationPage(new LoginPage());

        }

        public void OnUsePassword(string message)
        {
            this.biometrics.CancelScan();
            this.Error = "Please use the fallback option of using your email and password to log in.";
        }

        public void OnKeyInvalidated(string message)
        {
            this.biometrics.CancelScan();
            this.biometrics.InvalidatedReason = message;
            this.Error = message;

        }

        /// <summary>
        /// Each read builds a new Command. OnUserCanceled is cleared before cancelling, so
        /// OnCanceled cannot be reached through this cancel.
        /// </summary>
        public ICommand OnCancelClicked => new Command(sender =>
        {
            this.biometrics.OnUserCanceled = null;
            this.biometrics.CancelScan();
            Application.Current.MainPage = new NavigationPage(new LoginPage());
        });

        /// <summary>
        /// Works like the cancel button, but also turns biometric login off in the persisted cache,
        /// so GetShouldUseBiometricLoginAsync on the login page returns false and stops offering
        /// it.
        /// </summary>
        public ICommand OnUsePasswordClicked => new Command(sender =>
        {
            this.biometrics.OnUserCanceled = null;
            this.biometrics.CancelScan();
            var unsecureCache = DependencyService.Get<UnsecurePersistentCache>();
            unsecureCache.UseBiometrics = false;
            unsecureCache.Flush();

            Application.Current.MainPage = new NavigationPage(new LoginPage());
        });
    }
}
