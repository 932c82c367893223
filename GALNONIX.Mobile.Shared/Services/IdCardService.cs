/*
 * Fetches benefit card images for a member. The default constructor resolves IAppConfig through
 * DependencyService, and the RestService is built on its ApiUri. Each call stores its access token
 * on that shared RestService before a cached GET of members/{number}/pngs/BenefitCard.
 */
using System.Threading.Tasks;
using GALNONIX.Api.Members.Contracts;
using GALNONIX.Mobile.Shared.Models;

namespace GALNONIX.Mobile.Shared.Services
{
    public class IdCardService : IIdCardService
    {
        readonly IAppConfig appConfig;
        readonly RestService restService;

        public IdCardService()
            : this(new DependencyServiceWrapper())
        {
        }

        public IdCardService(IDependencyService dependencyService)
        {
            appConfig = dependencyService.Get<IAppConfig>();
            restService = new RestService(appConfig.ApiUri);
        }

        public async Task<Errorable<Assets>> GetCardImagesAsync(string accessToken, string memberNumber)
        {
            // The token is instance state on the RestService, so the next call on this service
            // replaces it.
            restService.AccessToken = accessToken;

            return await restService.GetAsync<Assets>("members/" + memberNumber + "/pngs/BenefitCard");
        }
    }
}
