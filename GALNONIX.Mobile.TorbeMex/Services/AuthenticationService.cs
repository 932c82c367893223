/*
 * Signs users in with the OAuth2 resource-owner password grant against a token endpoint found
 * through ApiDiscovery, and sends account-maintenance requests (password reset, email and password
 * change, recovery phone) to the identity API as JSON posts or a GET. LoginAsync stops at the
 * first failure, either discovery or the token request, and returns the error inside an Errorable
 * whose model is still empty. The other methods share one RestService rooted at the API's
 * Identity/ path, and only GetRecoveryPhoneAsync sets an access token on it.
 */
namespace GALNONIX.Mobile.TorbeMex.Services {
    using GALNONIX.Api.Identity.Contracts;
    using GALNONIX.Mobile.Shared;
    using GALNONIX.Mobile.Shared.Models;
    using GALNONIX.Mobile.Shared.Services;
    using IdentityModel.Client;
    using System;
    using System.Net.Http;
    using System.Threading.Tasks;
    using Xamarin.Forms;

    public class AuthenticationService : IAuthenticationService {
        private readonly RestService identityApi;
        /// <summary>
        /// Field initializers run before the constructor body, so appConfig is already resolved
        /// when the constructor builds the identity client from it.
        /// </summary>
        private readonly IAppConfig appConfig = DependencyService.Get<IAppConfig>();
        private readonly ApiDiscovery apiDiscovery = DependencyService.Get<ApiDiscovery>();

        public AuthenticationService() {
            // The base address is joined as text, so it only nests under Identity/ when ApiUri
            // ends with a slash.
            this.identityApi = new RestService(new Uri($"{this.appConfig.ApiUri}Identity/"));
        }

        public virtual async Task<Errorable<LoginResultModel>> LoginAsync(string email, string password) {
            // The result starts with an empty model, so every return path hands back a non-null
            // Model even when it carries an error.
            var resultData = new Errorable<LoginResultModel>(new LoginResultModel());
            var discovery = await this.apiDiscovery.GetDiscoveryResponseAsync();
            if (discovery.IsError) {
                ServiceHelpers.InjectErrorFrom(resultData, discovery);
                return resultData;
            }

            var scope = "openid email member.lantavex.api profile profile.lantavex.identity";
            // The client is registered with a null secret, so the token request authenticates only
            // by client id plus the user's credentials.
            var tokenClient = new TokenClient(discovery.TokenEndpoint, "member.lantavex.mobile", null);
            var response = await tokenClient.RequestResourceOwnerPasswordAsync(email, password, scope);

            if (response.IsError) {
                // invalid_grant is the OAuth2 error code for rejected credentials in the password
                // grant, so it gets a fixed friendly message; any other error is copied through
                // ServiceHelpers.
                if (response.Error == "invalid_grant") {
                    resultData.UserFriendlyError = "The email or password you entered is incorrect.";
                } else {
                    ServiceHelpers.InjectErrorFrom(resultData, response);
                }
                return resultData;
            }

            resultData.Model.AccessToken = response.AccessToken;
            // Expiry is local wall-clock time: an ExpiresIn of 3600 gives a moment one hour after
            // DateTime.Now.
            resultData.Model.AccessTokenExpiration = DateTime.Now.AddSeconds(response.ExpiresIn);
            return resultData;
        }

        public async Task<Errorable<EmptyResponse>> RequestPasswordResetAsync(string emailOrPhone, PasswordResetMethod passwordResetMethod) {
            var request = new InitializeResetRequest {
                Email = emailOrPhone,
                PasswordResetMethod = passwordResetMethod
            };

            return await this.identityApi.PostJsonAsync<EmptyResponse>("Account/RequestReset", request);
        }

        public async Task<Errorable<EmptyResponse>> PasswordResetAsync(string code, string password, string confirmPassword) {
            var request = new ResetRequest {
                Token = code,
                Password = password,
                ConfirmPassword = confirmPassword
            };

            return await this.identityApi.PostJsonAsync<EmptyResponse>("Account/Reset", request);
        }

        public async Task<Errorable<EmptyResponse>> ChangeEmailAsync(string password, string currentEmail, string newEmail, string confirmEmail) {
            var request = new MobileChangeEmailRequest {
                Password = password,
                CurrentEmail = currentEmail,
                NewEmail = newEmail,
                ConfirmEmail = confirmEmail
            };

            return await this.identityApi.PostJsonAsync<EmptyResponse>("Account/ChangeEmail", request);
        }

        public async Task<Errorable<EmptyResponse>> ChangePasswordAsync(string email, string oldPassword, string newPassword, string confirmPassword) {
            var request = new MobileChangePasswordRequest {
                Email = email,
                OldPassword = oldPassword,
                NewPassword = newPassword,
                ConfirmPassword = confirmPassword
            };

            return await this.identityApi.PostJsonAsync<EmptyResponse>("Account/ChangePassword", request);
        }

        public async Task<Errorable<EmptyResponse>> AddRecoveryPhoneAsync(MobileAddRecoveryPhoneRequest request) {
            return await this.identityApi.PostJsonAsync<EmptyResponse>("Account/AddRecoveryPhone", request);
        }

        public virtual async Task<Errorable<RecoveryPhoneInfo>> ConfirmRecoveryPhoneAsync(MobileConfirmRecoveryPhoneRequest request) {
            return await this.identityApi.PostJsonAsync<RecoveryPhoneInfo>("Account/ConfirmRecoveryPhone", request);
        }

        public virtual async Task<Errorable<RecoveryPhoneInfo>> GetRecoveryPhoneAsync(string accessToken) {
            // The token is stored on the shared identity client before the GET, and the other
            // methods here do not set it themselves.
            this.identityApi.AccessToken = accessToken;
            return await this.identityApi.GetAsync<RecoveryPhoneInfo>("Account/GetRecoveryPhone", false);
        }
    }
}
