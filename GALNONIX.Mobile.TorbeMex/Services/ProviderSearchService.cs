/*
 * Client for the provider search endpoints of the API configured through IAppConfig. Every method
 * stores the access token on one shared RestService. It then builds a relative path from fixed
 * route text, values taken from the request, and the query string that the request object produces
 * with ToQueryString, and issues a GET. Most methods return the RestService task directly.
 * SearchV2Async instead awaits it inside an async method. No method changes the Errorable it
 * receives.
 */
namespace GALNONIX.Mobile.TorbeMex.Services
{
    using GALNONIX.Api.Providers.Contracts;
    using GALNONIX.Mobile.Shared;
    using GALNONIX.Mobile.Shared.Helpers;
    using GALNONIX.Mobile.Shared.Models;
    using GALNONIX.Mobile.Shared.Services;
    using PCLStorage;
    using System;
    using System.Net.Http;
    using System.Threading.Tasks;
    using Validation;
    using Xamarin.Forms;

    public class ProviderSearchService : IProviderSearchService
    {
        private readonly RestService restService;
        private readonly IAppConfig appConfig = DependencyService.Get<IAppConfig>();

        public ProviderSearchService()
        {
            restService = new RestService(appConfig.ApiUri);
        }

        /// <summary>
        /// The criteria parameters are serialized entirely by their own ToQueryString and appended
        /// after "providers/criteria/?".
        /// </summary>
        public Task<Errorable<CriteriaOptions>> GetCriteriaOptionsAsync(string accessToken, GetCriteriaParameters parameters)
        {
            restService.AccessToken = accessToken;

            string queryString = parameters.ToQueryString();

            var endpoint = "providers/criteria/?" + queryString;

            return restService.GetAsync<CriteriaOptions>(endpoint);
        }
        
        /// <summary>
        /// This is the only method here that awaits the call rather than returning the task, though
        /// the result is the same Errorable.
        /// </summary>
        public async Task<Errorable<SearchResponseV2>> SearchV2Async(string accessToken, SearchRequestV2 request)
        {
            restService.AccessToken = accessToken;

            string requestString = request.ToQueryString();

            var endpoint = "providers/SearchV2?" + requestString;

            return await restService.GetAsync<SearchResponseV2>(endpoint);
        }

        public Task<Errorable<Provider>> GetByAddress(string accessToken, GetProviderByAddressRequest request)
        {
            restService.AccessToken = accessToken;

            string requestString = request.ToQueryString();

            // The request Id is also used as a path segment, e.g. Id 42 with query "x=1" gives
            // "providers/address/42/?x=1".
            var endpoint = string.Format("providers/address/{0}/?{1}", request.Id, requestString);

            return restService.GetAsync<Provider>(endpoint);
        }

        public Task<Errorable<Provider>> GetByNumberAndDirectory(string accessToken, GetProviderByNumberAndDirectoryRequest request)
        {
            restService.AccessToken = accessToken;

            string requestString = request.ToQueryString();

            // The provider number and directory become two path segments ahead of the query, e.g.
            // "providers/123/7/?..." for number 123 and directory 7.
            var endpoint = string.Format("providers/{0}/{1}/?{2}", request.ProviderNumber, request.Directory, requestString);

            return restService.GetAsync<Provider>(endpoint);
        }

        public Task<Errorable<Coordinates>> ValidateLocation(string accessToken, GetCoordinatesRequest request)
        {
            restService.AccessToken = accessToken;

            string queryString = request.ToQueryString();

            // Location validation returns the coordinates the API resolves for the request.
            var endpoint = "providers/ValidateLocation/?" + queryString;

            return restService.GetAsync<Coordinates>(endpoint);
        }

        public Task<Errorable<System.Collections.Generic.List<ZipCityState>>> SearchByZipCityStateAsync(string accessToken, string zipCityState)
        {
            restService.AccessToken = accessToken;

            // Only this input is escaped by hand, e.g. "Galena, IL" becomes "Galena%2C%20IL";
            // Uri.EscapeDataString throws ArgumentNullException when the text is null.
            var endpoint = "providers/textsearch?zipCityState=" + Uri.EscapeDataString(zipCityState);

            return restService.GetAsync<System.Collections.Generic.List<ZipCityState>>(endpoint);
        }

        public Task<Errorable<System.Collections.Generic.List<SearchByNameResult>>> SearchByPersonNameAsync(string accessToken, SearchByNameRequest request)
        {
            restService.AccessToken = accessToken;

            // Person-name and facility-name searches share the SearchByNameRequest shape and
            // differ only in the route name.
            var queryString = request.ToQueryString();

            var endpoint = "providers/SearchByPersonName?" + queryString;

            return restService.GetAsync<System.Collections.Generic.List<SearchByNameResult>>(endpoint);
        }

        public Task<Errorable<System.Collections.Generic.List<SearchByNameResult>>> SearchByFacilityNameAsync(string accessToken, SearchByNameRequest request)
        {
            restService.AccessToken = accessToken;

            var queryString = request.ToQueryString();

            var endpoint = "providers/SearchByFacilityName?" + queryString;

            return restService.GetAsync<System.Collections.Generic.List<SearchByNameResult>>(endpoint);
        }

        public Task<Errorable<GetParticipatingNetworksResult>> GetParticipatingNetworks(string accessToken, GetParticipatingNetworksRequest request)
        {
            restService.AccessToken = accessToken;

            var queryString = request.ToQueryString();

            // The provider number is inserted into the path, while the rest of the request goes in
            // the query.
            var endpoint = "providers/" + request.ProviderNumber + "/ParticipatingNetworks?" + queryString;

            return restService.GetAsync<GetParticipatingNetworksResult>(endpoint);
        }

        public Task<Errorable<System.Collections.Generic.List<string>>> GetLanguages(string accessToken)
        {
            restService.AccessToken = accessToken;

            // This endpoint takes no parameters, so the request is only the fixed route with the
            // token.
            var endpoint = "providers/GetLanguages";

            return restService.GetAsync<System.Collections.Generic.List<string>>(endpoint);
        }
    }
}
