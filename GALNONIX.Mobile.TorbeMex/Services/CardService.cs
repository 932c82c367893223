/*
 * Fetches a member's benefit card images using the caller's access token and then checks the
 * payload. SetError adds a friendly error when there is no model, no list or an empty list, or
 * when the first (front) image is null or zero-length.
 */
namespace GALNONIX.Mobile.TorbeMex.Services {
    using GALNONIX.Api.Members.Contracts;
    using GALNONIX.Mobile.Shared;
    using GALNONIX.Mobile.Shared.Models;
    using GALNONIX.Mobile.Shared.Services;
    using System.Linq;
    using System.Threading.Tasks;
    using Xamarin.Forms;
    public class CardService : ICardService {
        private readonly RestService restService;
        private readonly IAppConfig appConfig = DependencyService.Get<IAppConfig>();

        public CardService() {
            this.restService = new RestService(this.appConfig.ApiUri);
        }

        public async Task<Errorable<Assets>> GetCardImagesAsync(string accessToken, string memberNumber) {
            this.restService.AccessToken = accessToken;
            var result = await this.restService.GetAsync<Assets>($"members/{memberNumber}/pngs/BenefitCard");
            SetError(result);
            return result;
        }

        /// <summary>
        /// The first check must pass before the list is indexed; when it fails, its message
        /// replaces any error already on the result. Only index 0 is checked, so missing later
        /// images add no error.
        /// </summary>
        public static void SetError(Errorable<Assets> assets) {
            if (assets.Model == null || assets.Model.BenefitsIdCardImagesList == null || !assets.Model.BenefitsIdCardImagesList.Any()) {
                assets.UserFriendlyError = "Card images were not found.";
                return;
            }

            if (assets.Model.BenefitsIdCardImagesList[0] == null || assets.Model.BenefitsIdCardImagesList[0].Length == 0) {
                assets.UserFriendlyError = "Front side card image was not found.";
            }
        }
    }
}
