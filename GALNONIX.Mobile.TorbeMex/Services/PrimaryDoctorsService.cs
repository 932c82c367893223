/*
 * Fetches the providers linked to one member from the configured API. The constructor builds a
 * RestService from IAppConfig.ApiUri. Each call stores the access token on that instance before
 * sending a GET to the member's Providers path.
 */
namespace GALNONIX.Mobile.TorbeMex.Services
{
    using GALNONIX.Mobile.Shared;
    using GALNONIX.Mobile.Shared.Helpers;
    using GALNONIX.Mobile.Shared.Models;
    using GALNONIX.Mobile.Shared.Services;
    using PCLStorage;
    using System;
    using System.Collections.ObjectModel;
    using System.Net.Http;
    using System.Threading.Tasks;
    using Validation;
    using Xamarin.Forms;
    using GALNONIX.Api.Providers.Contracts;

    public class PrimaryDoctorsService : IPrimaryDoctorsService
    {
        private readonly RestService restService;
        /// <summary>
        /// Both dependencies are resolved at construction through DependencyService, before the
        /// constructor body runs.
        /// </summary>
        private readonly IAppConfig appConfig = DependencyService.Get<IAppConfig>();
        private readonly ApiDiscovery apiDiscovery = DependencyService.Get<ApiDiscovery>();

        public PrimaryDoctorsService()
        {
            this.restService = new RestService(appConfig.ApiUri);
        }

        public virtual async Task<Errorable<ObservableCollection<GALNONIX.Api.Providers.Contracts.Provider>>> GetMemberDoctorsAsync(string accessToken, string memberNumber)
        {
            restService.AccessToken = accessToken;

            // The member number is placed in the path as given, e.g. "123" gives
            // "members/123/Providers".
            return await restService.GetAsync<ObservableCollection<GALNONIX.Api.Providers.Contracts.Provider>>("members/" + memberNumber + "/Providers");
        }
    }
}
