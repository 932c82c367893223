using System.Collections.Generic;
using System.Threading.Tasks;
using GALNONIX.Api.Providers.Contracts;
using GALNONIX.Mobile.Shared.Models;

namespace GALNONIX.Mobile.TorbeMex.Services
{
    /// <summary>
    /// Search and lookup calls take typed request objects plus the access token, except the zip,
    /// city and state search.
    /// </summary>
    public interface IProviderSearchService
    {
        /// <summary>
        /// Takes GetCriteriaParameters, so the options offered can differ per call.
        /// </summary>
        Task<Errorable<CriteriaOptions>> GetCriteriaOptionsAsync(string accessToken, GetCriteriaParameters parameters);

        /// <summary>
        /// SearchRequestV2 pairs with SearchResponseV2; keep both types on the same version.
        /// </summary>
        Task<Errorable<SearchResponseV2>> SearchV2Async(string accessToken, SearchRequestV2 request);

        /// <summary>
        /// There are two ways to fetch one provider: by address, or by number together with
        /// directory.
        /// </summary>
        Task<Errorable<Provider>> GetByAddress(string accessToken, GetProviderByAddressRequest request);

        Task<Errorable<Provider>> GetByNumberAndDirectory(string accessToken, GetProviderByNumberAndDirectoryRequest request);

        /// <summary>
        /// Returns Coordinates rather than a flag, so the checked location also comes back as a
        /// point.
        /// </summary>
        Task<Errorable<Coordinates>> ValidateLocation(string accessToken, GetCoordinatesRequest request);

        /// <summary>
        /// Get the list of zip codes, cities, and states that match the specified parameters.
        /// Mostly useful for city searches.
        /// </summary>
        /// <param name="accessToken">referencing security token</param>
        /// <param name="zipCityState">input for the search; usually just the city name or zip code</param>
        /// <returns>the list of results</returns>
        Task<Errorable<List<ZipCityState>>> SearchByZipCityStateAsync(string accessToken, string zipCityState);

        /// <summary>
        /// Returns the list of providers ranked by matching words and then zip distance.
        /// </summary>
        /// <param name="accessToken">referencing security token</param>
        /// <param name="request">the search request</param>
        /// <returns>the list of results</returns>
        Task<Errorable<List<SearchByNameResult>>> SearchByPersonNameAsync(string accessToken, SearchByNameRequest request);

        /// <summary>
        /// Returns the list of facilities ranked by matching words and then zip distance.
        /// </summary>
        /// <param name="accessToken">referencing security token</param>
        /// <param name="request">the search request</param>
        /// <returns>the list of results</returns>
        Task<Errorable<List<SearchByNameResult>>> SearchByFacilityNameAsync(string accessToken, SearchByNameRequest request);

        /// <summary>
        /// Network participation is looked up with its own request type.
        /// </summary>
        Task<Errorable<GetParticipatingNetworksResult>> GetParticipatingNetworks(string accessToken, GetParticipatingNetworksRequest request);

        /// <summary>
        /// Get the list of languages
        /// </summary>
        /// <param name="accessToken">referencing security token</param>
        /// <returns>the list of results</returns>
        Task<Errorable<List<string>>> GetLanguages(string accessToken);
    }
}
