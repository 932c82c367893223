/*
 * Returns the identity server's discovery document, reusing the one stored on the ApiModel from
 * DependencyService when it holds no error. Otherwise it fetches the document from the configured
 * ApiUri plus 'Identity/' and stores the result on that model for later calls.
 */
using System.Net.Http;
using System.Threading.Tasks;
using IdentityModel.Client;
using Xamarin.Forms;
using GALNONIX.Mobile.Shared.Models;

namespace GALNONIX.Mobile.Shared.Services
{
    public class ApiDiscovery
    {
        readonly IAppConfig appConfig = DependencyService.Get<IAppConfig>();

        public async Task<DiscoveryResponse> GetDiscoveryResponseAsync()
        {
            var apiModel = DependencyService.Get<ApiModel>();
            if (apiModel?.DiscoveryResponse != null && !apiModel.DiscoveryResponse.IsError)
            {
                // returns discovery document with token and other endpoints we use
                return apiModel.DiscoveryResponse;
            }

            var discoveryClient = new DiscoveryClient($"{appConfig.ApiUri}Identity/", null);
            // Issuer-name validation is off, so the discovery document is accepted even when its
            // issuer differs from the requested authority.
            discoveryClient.Policy.ValidateIssuerName = false;
            apiModel.DiscoveryResponse = await discoveryClient.GetAsync();
            return apiModel.DiscoveryResponse;
        }
    }
}
