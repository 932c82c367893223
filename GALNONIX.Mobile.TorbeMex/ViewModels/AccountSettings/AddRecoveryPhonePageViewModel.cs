/*
 * Drives the form that adds or changes the account's recovery phone. Setting the password or phone
 * revalidates that field. Loading picks the header by whether a confirmed phone already exists.
 * Submit revalidates both fields and sends the phone, carrier, password and session email to the
 * authentication service, then either tracks the failure or pushes the confirmation page.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using GALNONIX.Api.Identity.Contracts;
using GALNONIX.Mobile.Shared;
using GALNONIX.Mobile.Shared.Helpers;
using GALNONIX.Mobile.Shared.Services;
using GALNONIX.Mobile.Shared.ViewModels;
using Xamarin.Forms;
using GALNONIX.Mobile.TorbeMex.Services;
using GALNONIX.Mobile.TorbeMex.Views.AccountSettings;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.AccountSettings
{
    public class AddRecoveryPhonePageViewModel : BaseNavBarFormViewModel
    {
        private readonly UserAnalytics userAnalytics;
        private readonly IAuthenticationService authenticationService;

        private readonly string currentEmail;
        private readonly string accessToken;

        private string currentPassword;
        private string passwordValidationError;
        private string recoveryPhone;
        private string recoveryPhoneValidationError;
        private WirelessCarrier wirelessCarrier;

        /// <summary>
        /// This constructor resolves everything through DependencyServiceWrapper; the overload
        /// accepts any IDependencyService, which is also handed to the base class.
        /// </summary>
        public AddRecoveryPhonePageViewModel() : this(new DependencyServiceWrapper())
        {
        }

        public AddRecoveryPhonePageViewModel(IDependencyService dependencyService) : base(dependencyService)
        {
            userAnalytics = dependencyService.Get<UserAnalytics>();
            authenticationService = dependencyService.Get<IAuthenticationService>();
            // Email and token are read once here; with no Session registered both stay null, and
            // later session changes are not seen by this instance.
            currentEmail = dependencyService.Get<Session>()?.CurrentEmail;
            accessToken = dependencyService.Get<Session>()?.AccessToken;
            ShowBackIcon = true;
        }

        public string CurrentPassword
        {
            get => currentPassword;
            set
            {
                SetProperty(ref currentPassword, value);
                ValidateCurrentPassword();
            }
        }

        public string PasswordValidationError
        {
            get => passwordValidationError;
            set => SetProperty(ref passwordValidationError, value);
        }

        public string RecoveryPhone
        {
            get => recoveryPhone;
            set
            {
                SetProperty(ref recoveryPhone, value);
                ValidateRecoveryPhone();
            }
        }

        public string RecoveryPhoneValidationError
        {
            get => recoveryPhoneValidationError;
            set => SetProperty(ref recoveryPhoneValidationError, value);
        }

        public WirelessCarrier WirelessCarrier
        {
            get => wirelessCarrier;
            set => SetProperty(ref wirelessCarrier, value);
        }

        private void ValidateCurrentPassword()
        {
            PasswordValidationError = ValidationHelpers.GetPasswordValidationError(CurrentPassword);
        }

        private void ValidateRecoveryPhone()
        {
            RecoveryPhoneValidationError = ValidationHelpers.GetPhoneNumberValidationError(RecoveryPhone, false);
        }

        public override bool IsValid()
        {
            // Both checks rerun because a field whose setter was never called still has a null
            // error and would otherwise pass.
            ValidateCurrentPassword();
            ValidateRecoveryPhone();

            return string.IsNullOrWhiteSpace(PasswordValidationError)
                   && string.IsNullOrWhiteSpace(RecoveryPhoneValidationError);
        }

        protected override async Task CustomLoadAsync()
        {
            HeaderText = "Add Recovery Phone";

            var existingRecoveryPhoneInfo = await authenticationService.GetRecoveryPhoneAsync(accessToken);
            // Comparing with true turns a null response or null Model into false, so the header
            // stays "Add" unless a confirmed phone is reported.
            if (existingRecoveryPhoneInfo?.Model?.IsConfirmed == true)
            {
                HeaderText = "Change Recovery Phone";
            }
        }

        public ICommand OnSubmitClicked => new Command(async () =>
        {
            // Clearing Error drops the previous attempt's message; the invalid path resets loading
            // before returning so the form stays usable.
            IsLoading(true);
            Error = null;

            if (!IsValid())
            {
                IsLoading(false);
                return;
            }

            var response = await authenticationService.AddRecoveryPhoneAsync(new MobileAddRecoveryPhoneRequest
            {
                Carrier = WirelessCarrier,
                CurrentPassword = CurrentPassword,
                Email = currentEmail,
                PhoneNumber = RecoveryPhone
            });

            // Error takes whatever message the response carries, before the branch below decides
            // whether it counts as a failure.
            Error = response.UserFriendlyError;
            if (GALNONIX.Mobile.Shared.Models.Error.IsError(response))
            {
                userAnalytics.Track(AnalyticsEvent.AccountSettingsAddRecoveryPhoneError,
                    ("error", response.UserFriendlyError));
            }
            else
            {
                // The phone is shown masked, with the text from GetLast(4) after a fixed prefix;
                // pushing keeps this form on the stack beneath.
                await Navigation.PushAsync(
                    new ConfirmRecoveryPhonePage($"(XXX) XXX-{RecoveryPhone.GetLast(4)}"));
            }

            IsLoading(false);
        });
    }
}
