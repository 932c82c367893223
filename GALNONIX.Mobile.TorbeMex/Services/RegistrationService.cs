/*
 * Sends member registration and confirmation-resend requests to the identity API as JSON posts,
 * through one RestService built on the configured API address. The resend call sets the access
 * token on that shared RestService first, so the token stays set for later calls on this instance.
 */
using System.Threading.Tasks;
using GALNONIX.Api.Identity.Contracts;
using GALNONIX.Mobile.Shared;
using GALNONIX.Mobile.Shared.Models;
using GALNONIX.Mobile.Shared.Services;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.Services
{
    public class RegistrationService : IRegistrationService
    {
        private readonly RestService restService;
        /// <summary>
        /// Resolved through the Xamarin DependencyService when the field initializes, which runs
        /// before the constructor reads ApiUri.
        /// </summary>
        private IAppConfig appConfig = DependencyService.Get<IAppConfig>();

        public RegistrationService()
        {
            this.restService = new RestService(this.appConfig.ApiUri);
        }

        public async Task<Errorable<RegistrationResult>> RegisterMemberAsync(RegisterMemberRequest request)
        {
            return await this.restService.PostJsonAsync<RegistrationResult>("Identity/Account/RegisterMember",request);
        }

        public async Task<Errorable<EmptyResponse>> ResendConfirmationAsync(string accessToken, string brand)
        {
            this.restService.AccessToken = accessToken;

            // brand is put into the query string as given, and no request body is sent.
            return await this.restService.PostJsonAsync<EmptyResponse>("Identity/Account/ResendConfirmation?brand="+brand, null);
        }
    }
}
