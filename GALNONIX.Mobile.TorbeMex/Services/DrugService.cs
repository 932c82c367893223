/*
 * Fetches drug name search results and drug detail records from the remote API with HTTP GET,
 * turning each request object into a query string appended to a relative path. Both methods share
 * one RestService built against the configured API address and set its access token before each
 * request.
 */
using GALNONIX.Api.Drugs.Contracts;
using GALNONIX.Mobile.Shared;
using GALNONIX.Mobile.Shared.Helpers;
using GALNONIX.Mobile.Shared.Models;
using GALNONIX.Mobile.Shared.Services;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.Services
{
    public class DrugService : IDrugService
    {
        public DrugService()
        {
            // Field initializers run before the constructor body, so appConfig has already been
            // resolved here.
            restService = new RestService(appConfig.ApiUri);
        }

        private readonly RestService restService;
        private readonly IAppConfig appConfig = DependencyService.Get<IAppConfig>();

        public async Task<Errorable<DrugNameSearchResponse>> Search(string accessToken, DrugNameSearchRequest request)
        {
            // The token is stored on the shared RestService instance, so it is set on every call
            // before the request.
            restService.AccessToken = accessToken;
            var queryString = UrlHelpers.ToQueryString(request);
            return await restService.GetAsync<DrugNameSearchResponse>($"drugs/Search?{queryString}");
        }

        public async Task<Errorable<DrugDetailSearchResponse>> GetDetail(string accessToken, DrugDetailSearchRequest request)
        {
            restService.AccessToken = accessToken;
            var queryString = UrlHelpers.ToQueryString(request);
            return await restService.GetAsync<DrugDetailSearchResponse>($"drugs/Detail?{queryString}");
        }
    }
}
