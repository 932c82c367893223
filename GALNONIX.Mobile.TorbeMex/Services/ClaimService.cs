/*
 * Reads claim search results and claim details through a shared RestService, and downloads EOB
 * PDFs through FileService. Every call takes the access token as an argument. Search and Detail
 * put the member number in the URL path, and GetEob builds an absolute URL because FileService
 * does not share the RestService base.
 */
namespace GALNONIX.Mobile.TorbeMex.Services {
    using GALNONIX.Api.Claims.Contracts;
    using GALNONIX.Mobile.Shared;
    using GALNONIX.Mobile.Shared.Helpers;
    using GALNONIX.Mobile.Shared.Models;
    using GALNONIX.Mobile.Shared.Services;
    using System.Threading.Tasks;
    using Xamarin.Forms;

    public class ClaimService : IClaimService {
        private readonly RestService restService;
        private readonly IAppConfig appConfig = DependencyService.Get<IAppConfig>();
        private readonly FileService fileService = DependencyService.Get<FileService>();

        public ClaimService() {
            this.restService = new RestService(this.appConfig.ApiUri);
        }

        public virtual async Task<Errorable<ClaimResponse>> Search(string accessToken, ClaimSearchRequest criteria) {
            this.restService.AccessToken = accessToken;
            // Every criteria value goes into the query string, and MemberNumber also goes into the
            // path.
            var query = UrlHelpers.ToQueryString(criteria);
            return await this.restService.GetAsync<ClaimResponse>($"members/{criteria.MemberNumber}/ClaimSearch?{query}");
        }

        public virtual async Task<Errorable<ClaimHeader>> Detail(string accessToken, string memberNumber, int claimId) {
            this.restService.AccessToken = accessToken;
            return await this.restService.GetAsync<ClaimHeader>($"members/{memberNumber}/ClaimDetail?claimId={claimId}");
        }

        public virtual async Task<Errorable<DownloadFileResult>> GetEob(string accessToken, EobRequest request) {
            this.restService.AccessToken = accessToken;
            // The URL is built in full from ApiUri here, since the download goes through
            // FileService with its own token argument and not through restService.
            var url = $"{this.appConfig.ApiUri}members/{request.ViewingMemberNumber}/EOB?{UrlHelpers.ToQueryString(request)}";
            var encodedSubscriber = request.MemberNumber.ToCaesarCipher();
            var encodedClaimId = request.ClaimId.ToString().ToCaesarCipher();
            // The name has the form eob-{x}-{y}.pdf, using the ToCaesarCipher forms of the member
            // number and the claim id.
            var fileName = $"eob-{encodedSubscriber}-{encodedClaimId}.pdf";

            // The download is given an expiration one day after local now.
            var expiration = System.DateTime.Now.AddDays(1);
            return await fileService.DownloadFileAsync(new System.Uri(url), fileName, expiration, accessToken);
        }
    }
}
