/*
 * Decides whether an ID card can be sent to the device wallet and fetches a member's card from the
 * members API. Dependencies come through IDependencyService, so a substitute can be passed in, and
 * the parameterless constructor wraps the platform service. The REST client is built once from the
 * configured API address, and each card request sets its access token before calling.
 */
using System.Threading.Tasks;
using GALNONIX.Api.Members.Contracts;
using GALNONIX.Mobile.Shared;
using GALNONIX.Mobile.Shared.Models;
using GALNONIX.Mobile.Shared.Services;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.Services
{
    public class WalletService : IWalletService
    {
        private readonly IDependencyService dependencyService;

        private readonly RestService restService;


        public WalletService()
            : this(new DependencyServiceWrapper())
        {
        }

        public WalletService(IDependencyService dependencyService)
        {
            this.dependencyService = dependencyService;
            this.restService = new RestService(this.dependencyService.Get<IAppConfig>().ApiUri);
        }


        public virtual async Task<Errorable<bool>> CanSendToWalletAsync()
        {
            var isIPad = false;

            // Only iOS is checked: an iPad gives false, every other device gives true, and no
            // network call is made.
            if (Device.RuntimePlatform == Device.iOS)
            {
                isIPad = this.dependencyService.Get<IDeviceInfo>().IsIPad();
            }

            return await Task.FromResult(new Errorable<bool>(!isIPad));
        }

        public virtual async Task<Errorable<WalletCardResponse>> GetWalletIdCard(string accessToken, string memberNumber, PlatformType platformType)
        {
            this.restService.AccessToken = accessToken;

            // The access token set above persists on the shared client for later calls.
            return await this.restService.GetAsync<WalletCardResponse>($"members/{memberNumber}/Wallet?platformType={platformType}");
        }
    }
}
