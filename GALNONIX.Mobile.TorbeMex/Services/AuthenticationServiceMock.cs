/*
 * Stands in for the real authentication service with canned results and no network calls, ignoring
 * every argument. Login and the two recovery-phone methods build a success and an error Errorable
 * and pass both to MockHelpers.MockTask with 1; the remaining methods return
 * MockHelpers.MockEmptyResponse.
 */
namespace GALNONIX.Mobile.TorbeMex.Services {
    using GALNONIX.Api.Identity.Contracts;
    using GALNONIX.Mobile.Shared.Models;
    using GALNONIX.Mobile.Shared.Services;
    using System;
    using System.Threading.Tasks;

    public class AuthenticationServiceMock : IAuthenticationService {
        public Task<Errorable<LoginResultModel>> LoginAsync(string name, string password) {
            // The fake login token expires five minutes after the call, measured in local time.
            var successResult = new Errorable<LoginResultModel>(new LoginResultModel() { AccessToken = "accessToken", AccessTokenExpiration = DateTime.Now.AddMinutes(5) });
            // The error variant keeps an empty model and sets only a friendly message, matching
            // how the real service reports failures.
            var errorResult = new Errorable<LoginResultModel>(new LoginResultModel()) {
                UserFriendlyError = "There was a mock service error. Please try again."
            };

            return MockHelpers.MockTask(successResult, errorResult, 1);
        }

        public Task<Errorable<EmptyResponse>> RequestPasswordResetAsync(string emailOrPhone, PasswordResetMethod passwordResetMethod) {
            return MockHelpers.MockEmptyResponse();
        }

        public Task<Errorable<EmptyResponse>> PasswordResetAsync(string code, string password, string confirmPassword) {
            return MockHelpers.MockEmptyResponse();
        }

        public Task<Errorable<EmptyResponse>> ChangeEmailAsync(string password, string currentEmail, string newEmail, string confirmEmail) {
            return MockHelpers.MockEmptyResponse();
        }

        public Task<Errorable<EmptyResponse>> ChangePasswordAsync(string email, string oldPassword, string newPassword, string confirmPassword) {
            return MockHelpers.MockEmptyResponse();
        }
        
        public Task<Errorable<EmptyResponse>> AddRecoveryPhoneAsync(MobileAddRecoveryPhoneRequest request) {
            return MockHelpers.MockEmptyResponse();
        }

        public Task<Errorable<RecoveryPhoneInfo>> ConfirmRecoveryPhoneAsync(MobileConfirmRecoveryPhoneRequest request) {
            // All three dates take DateTime.Today, so request, confirmation and expiration fall on
            // the same day in the sample data.
            var successResult = new Errorable<RecoveryPhoneInfo>(new RecoveryPhoneInfo {
                Carrier = WirelessCarrier.ATT,
                ConfirmedDateUtc = DateTime.Today,
                ExpirationDateUtc = DateTime.Today,
                RequestedDateUtc = DateTime.Today,
                PhoneNumber = "555-555-5555",
            });
            var errorResult = new Errorable<RecoveryPhoneInfo>(new RecoveryPhoneInfo()) {
                UserFriendlyError = "There was a mock service error. Please try again."
            };

            return MockHelpers.MockTask(successResult, errorResult, 1);
        }

        public Task<Errorable<RecoveryPhoneInfo>> GetRecoveryPhoneAsync(string accessToken) {
            // Returns the same sample phone data as ConfirmRecoveryPhoneAsync, so screens show the
            // same record after confirming and when reloading.
            var successResult = new Errorable<RecoveryPhoneInfo>(new RecoveryPhoneInfo {
                Carrier = WirelessCarrier.ATT,
                ConfirmedDateUtc = DateTime.Today,
                ExpirationDateUtc = DateTime.Today,
                RequestedDateUtc = DateTime.Today,
                PhoneNumber = "555-555-5555",
            });
            var errorResult = new Errorable<RecoveryPhoneInfo>(new RecoveryPhoneInfo()) {
                UserFriendlyError = "There was a mock service error. Please try again."
            };

            return MockHelpers.MockTask(successResult, errorResult, 1);
        }
    }
}
