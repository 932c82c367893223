/*
 * Fetches a signed-in member's identity and plan data for the mobile app. Identity comes from the
 * OpenID Connect user-info endpoint, which is located through discovery, read by the private
 * UserInfo claim wrapper and copied into a UserDetailsModel. Most other calls put the caller's
 * token on the shared RestService and issue a GET or POST against a "members/{memberNumber}/..."
 * path under the configured API root. PDF requests go through FileService instead, with a local
 * file name and a one-day expiration. Results come back in an Errorable wrapper that carries
 * either a model or an injected error.
 */
namespace GALNONIX.Mobile.TorbeMex.Services
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using GALNONIX.Api.Contracts.Constants;
    using IdentityModel.Client;
    using GALNONIX.Mobile.TorbeMex.Models;
    using GALNONIX.Api.Letters.Contracts;
    using GALNONIX.Api.Members.Contracts;
    using GALNONIX.Api.Members.Contracts.Spending;
    using GALNONIX.Mobile.Shared;
    using GALNONIX.Mobile.Shared.Helpers;
    using GALNONIX.Mobile.Shared.Models;
    using GALNONIX.Mobile.Shared.Services;
    using Xamarin.Forms;
    using System.Threading.Tasks;

    public class MemberDetailsService : IMemberDetailsService
    {
        /// <summary>
        /// One RestService is shared by every REST method here, and each call overwrites its
        /// AccessToken, so the token is state of this instance rather than of a single request.
        /// </summary>
        private readonly RestService restService;
        /// <summary>
        /// These three services are resolved through Xamarin's DependencyService in field
        /// initializers, which run before the constructor body, so appConfig is already set when
        /// the constructor reads ApiUri.
        /// </summary>
        private readonly IAppConfig appConfig = DependencyService.Get<IAppConfig>();
        private readonly ApiDiscovery apiDiscovery = DependencyService.Get<ApiDiscovery>();
        private readonly FileService fileService = DependencyService.Get<FileService>();

        public MemberDetailsService()
        {
            // The base URI is captured once here, while the PDF methods read appConfig.ApiUri
            // again on every call.
            this.restService = new RestService(this.appConfig.ApiUri);
        }

        /// <summary>
        /// Wraps a raw UserInfoResponse and reads claims again on every property access; with no
        /// response set, strings are null, UserId is 0, IsEmailVerified is false and
        /// PasswordExpiration is null.
        /// </summary>
        private class UserInfo
        {
            private UserInfoResponse userInfoResponse;

            public UserInfoResponse UserInfoResponse
            {
                set
                {
                    this.userInfoResponse = value;
                }
            }

            public int UserId
            {
                get
                {
                    UserInfoResponse t = this.userInfoResponse;
                    // The converter overload hands the claim's string to StringExtensions.GetInt
                    // to produce the int.
                    return t == null ? 0 : t.Claims.GetClaim(Constants.ClaimNames.UserId, StringExtensions.GetInt);
                }
            }

            public string FirstName
            {
                get
                {
                    UserInfoResponse t = this.userInfoResponse;
                    return t == null ? null : t.Claims.GetClaim("given_name");
                }
            }

            public string LastName
            {
                get
                {
                    UserInfoResponse t = this.userInfoResponse;
                    return t == null ? null : t.Claims.GetClaim("family_name");
                }
            }

            public string Name
            {
                get
                {
                    UserInfoResponse t = this.userInfoResponse;
                    return t == null ? null : t.Claims.GetClaim("name");
                }
            }

            public string Email
            {
                get
                {
                    UserInfoResponse t = this.userInfoResponse;
                    return t == null ? null : t.Claims.GetClaim("email");
                }
            }

            public bool IsEmailVerified
            {
                get
                {
                    UserInfoResponse t = this.userInfoResponse;
                    return t != null && t.Claims.GetClaim("email_verified", StringExtensions.GetBool);
                }
            }

            public string MemberNumber
            {
                get
                {
                    UserInfoResponse t = this.userInfoResponse;
                    return t == null ? null : t.Claims.GetClaim(Constants.ClaimNames.MemberNumber);
                }
            }

            public IEnumerable<string> MemberNumbers
            {
                get
                {
                    UserInfoResponse t = this.userInfoResponse;
                    // GetClaims gathers every value of this multi-valued claim, and the identity
                    // projection keeps them as strings.
                    return t == null ? null : t.Claims.GetClaims(Constants.ClaimNames.MemberNumbers, l => l);
                }
            }

            public DateTime? PasswordExpiration
            {
                get
                {
                    UserInfoResponse t = this.userInfoResponse;
                    // The claim string is turned into a DateTime by
                    // StringExtensions.GetUnixEpochDateTime.
                    return t != null ? t.Claims.GetClaim(Constants.ClaimNames.PasswordExpiration, StringExtensions.GetUnixEpochDateTime) : null;
                }
            }
        }

        /// <summary>
        /// Starts from an empty UserDetailsModel, so the returned Model is not null even when an
        /// error is injected; in that case its fields keep their defaults.
        /// </summary>
        public virtual async Task<Errorable<UserDetailsModel>> GetUserDetailsAsync(string accessToken)
        {
            var response = new Errorable<UserDetailsModel>(new UserDetailsModel());

            // get user info
            var userInfoResponse = await this.GetErrorableUserInfo(accessToken);
            if (userInfoResponse.IsError())
            {
                response.InjectErrorFrom(userInfoResponse);
                return response;
            }
            
            // get user profile from user info
            response.Model.UserId = userInfoResponse.Model.UserId;
            response.Model.FirstName = userInfoResponse.Model.FirstName;
            response.Model.LastName = userInfoResponse.Model.LastName;
            response.Model.Name = userInfoResponse.Model.Name;
            response.Model.Email = userInfoResponse.Model.Email;
            response.Model.IsEmailVerified = userInfoResponse.Model.IsEmailVerified;
            response.Model.MemberNumber = userInfoResponse.Model.MemberNumber;
            response.Model.MemberNumbers = userInfoResponse.Model.MemberNumbers;
            response.Model.PasswordExpiration = userInfoResponse.Model.PasswordExpiration;

            return response;
        }


        public virtual async Task<Errorable<MobileMember>> GetMobileMemberAsync(string accessToken, string memberNumber)
        {
            // The token has to be assigned before GetAsync because restService is shared and keeps
            // whatever token the last call set.
            this.restService.AccessToken = accessToken;
            return await this.restService.GetAsync<MobileMember>("members/" + memberNumber);
        }

        public virtual async Task<Errorable<CustomerServiceInformation>> GetCustomerServiceInformationAsync(string accessToken, string memberNumber)
        {
            this.restService.AccessToken = accessToken;
            return await this.restService.GetAsync<CustomerServiceInformation>("members/" + memberNumber + "/CustomerService");
        }

        public virtual async Task<Errorable<Benefits>> GetMemberBenefits(string accessToken, string memberNumber)
        {
            this.restService.AccessToken = accessToken;
            return await this.restService.GetAsync<Benefits>("members/" + memberNumber + "/Benefits");
        }

        public virtual async Task<Errorable<RevoAuth>> GetRevoAuthorizationAsync(string accessToken, string memberNumber, string email, bool isSytato)
        {
            this.restService.AccessToken = accessToken;
            // The email is escaped and a null email becomes empty, so "a b@x" is sent as
            // "a%20b%40x"; isSytato is formatted with bool's ToString as "True" or "False".
            return await this.restService.GetAsync<RevoAuth>($"members/{memberNumber}/BillPay?email={Uri.EscapeDataString(email ?? string.Empty)}&isSytato={isSytato}");
        }

        public virtual async Task<Errorable<List<CareGap>>> GetCareGaps(string accessToken, string memberNumber, bool useCache)
        {
            this.restService.AccessToken = accessToken;
            // useCache and a ten-minute TimeSpan are passed through to RestService together with
            // the path.
            return await this.restService.GetAsync<List<CareGap>>("members/" + memberNumber + "/CareGaps", useCache, TimeSpan.FromMinutes(10));
        }

        public virtual async Task<Errorable<MobilePcpChangeStatusResponse>> GetPcpChangeStatusAsync(string accessToken, string memberNumber, bool useCache)
        {
            this.restService.AccessToken = accessToken;
            return await this.restService.GetAsync<MobilePcpChangeStatusResponse>("members/" + memberNumber + "/PcpChangeStatus", useCache, TimeSpan.FromMinutes(10));
        }

        public virtual async Task<Errorable<List<PremiumBillingDetail>>> GetPremium(string accessToken, string memberNumber)
        {
            this.restService.AccessToken = accessToken;
            return await this.restService.GetAsync<List<PremiumBillingDetail>>($"members/{memberNumber}/Premium");
        }
        
        /// <summary>
        /// No token is set here, so the request carries whatever token restService last held, or
        /// none if no earlier call set one.
        /// </summary>
        public virtual async Task<Errorable<MobileLogo>> GetLogo(string memberNumber)
        {
            return await this.restService.GetAsync<MobileLogo>($"members/{memberNumber}/Logo");
        }

        /// <summary>
        /// The sbc and doc files pass null plan and group, so DownloadFileAsync adds no query
        /// string.
        /// </summary>
        public virtual Task<Errorable<DownloadFileResult>> GetSbcPdf(string accessToken, string memberNumber)
        {
            return this.DownloadFileAsync("sbc", accessToken, memberNumber, null, null);
        }
        
        public virtual Task<Errorable<DownloadFileResult>> GetDocPdf(string accessToken, string memberNumber)
        {
            return this.DownloadFileAsync("doc", accessToken, memberNumber, null, null);
        }

        public virtual Task<Errorable<DownloadFileResult>> GetWellnessPdf(string accessToken, string memberNumber, string planId, string groupId)
        {
            return this.DownloadFileAsync("wellness", accessToken, memberNumber, planId, groupId);
        }

        public virtual Task<Errorable<DownloadFileResult>> GetFormularyPdf(string accessToken, string memberNumber, string planId, string groupId)
        {
            return this.DownloadFileAsync("formulary", accessToken, memberNumber, planId, groupId);
        }

        public virtual Task<Errorable<DownloadFileResult>> GetLetterPdf(string accessToken, string memberNumber, GetLetterRequest request)
        {
            // The query string is built from the request object, and the file is saved under the
            // request's LetterRequestId, so different letters land in different files.
            var queryString = request.ToQueryString("", ",");
            var requestUri = new Uri($"{this.appConfig.ApiUri}members/{memberNumber}/pdfs/Letter?{queryString}");
            var fileName = $"{request.LetterRequestId}.pdf";
            // The expiration is one day from local time and is handed to FileService with the file
            // name and token.
            var expiration = DateTime.Now.AddDays(1);
            return this.fileService.DownloadFileAsync(requestUri, fileName, expiration, accessToken);
        }

        public virtual async Task<Errorable<FeatureAvailability>> GetNurseContactAvailability(string accessToken, string memberNumber, string groupId, string planCode)
        {
            this.restService.AccessToken = accessToken;
            return await this.restService.GetAsync<FeatureAvailability>($"members/{memberNumber}/HasNurseContact?groupId={groupId}&planCode={planCode}");
        }


        public virtual async Task<Errorable<FormularyLink>> GetFormularyLink(string accessToken, string memberNumber, string planCode, string groupId)
        {
            this.restService.AccessToken = accessToken;
            return await this.restService.GetAsync<FormularyLink>($"members/{memberNumber}/FormularyLink?planCode={planCode}&groupId={groupId}");
        }
        
        private Task<Errorable<DownloadFileResult>> DownloadFileAsync(string fileDescriptor, string accessToken, string memberNumber, string planId, string groupId)
        {
            // ApiUri is joined directly to "members", so it needs a trailing slash. The query is
            // added if either planId or groupId is non-null, and a null part prints as empty. For
            // example, "wellness" with member M1, plan P and no group gives
            // members/M1/pdfs/wellness?plan=P&group=.
            var requestUri = new Uri($"{this.appConfig.ApiUri}members/{memberNumber}/pdfs/{fileDescriptor}{((planId != null || groupId != null) ? $"?plan={planId}&group={groupId}" : null)}");
            // The file name uses the ToCaesarCipher form of the member number, so the same
            // descriptor and member always give the same file name across requests.
            var caesarMemberNumber = memberNumber.ToCaesarCipher();
            var fileName = $"{fileDescriptor}-{caesarMemberNumber}.pdf";
            var expiration = DateTime.Now.AddDays(1);
            return this.fileService.DownloadFileAsync(requestUri, fileName, expiration, accessToken);
        }

        /// <summary>
        /// Works in two steps: discovery finds the user-info endpoint, then that endpoint is called
        /// with the token. A failure at either step injects the error and returns the empty
        /// placeholder UserInfo.
        /// </summary>
        private async Task<Errorable<UserInfo>> GetErrorableUserInfo(string accessToken)
        {
            var response = new Errorable<UserInfo>(new UserInfo());

            var discoveryResponse = await this.apiDiscovery.GetDiscoveryResponseAsync();
            if (discoveryResponse.IsError)
            {
                response.InjectErrorFrom(discoveryResponse);
                return response;
            }

            // IdentityModel's UserInfoClient is pointed at the endpoint taken from the discovery
            // document, not at ApiUri.
            UserInfoClient client = new UserInfoClient(discoveryResponse.UserInfoEndpoint);
            var userInfoResponse = await client.GetAsync(accessToken);
            if (userInfoResponse.IsError)
            {
                response.InjectErrorFrom(userInfoResponse);
                return response;
            }

            // The placeholder model is replaced only once both steps have succeeded.
            response.Model = new UserInfo { UserInfoResponse = userInfoResponse };

            return response;
        }

        public async Task<Errorable<ObservableCollection<MobileMemberDemographics>>> GetFamily(string accessToken, string memberNumber)
        {
            this.restService.AccessToken = accessToken;
            return await this.restService.GetAsync<ObservableCollection<MobileMemberDemographics>>("members/" + memberNumber + "/Family");
        }

        public async Task<Errorable<GetSpendingResponse>> GetSpendingAsync(string accessToken, string memberNumber, string benefitPeriodKey)
        {
            this.restService.AccessToken = accessToken;
            // benefitPeriodKey is appended without escaping, and a null key yields
            // "benefitPeriodKey=" with an empty value.
            return await this.restService.GetAsync<GetSpendingResponse>("members/" + memberNumber + "/Spending?benefitPeriodKey=" + benefitPeriodKey);
        }

        public virtual async Task<Errorable<LegalPdfUrls>> GetLegalPdfUrls(string accessToken)
        {
            this.restService.AccessToken = accessToken;
            // This path takes no member number, but the access token is still set first.
            return await this.restService.GetAsync<LegalPdfUrls>("members/pdfs/Legal");
        }

        public virtual async Task<Errorable<GetDefaultDateRangeResponse>> GetDefaultDates(string accessToken, string memberNumber)
        {
            this.restService.AccessToken = accessToken;
            return await this.restService.GetAsync<GetDefaultDateRangeResponse>("members/" + memberNumber + "/DefaultDateRange");
        }

        public async Task<Errorable<EmptyResponse>> ChangePcpAsync(string accessToken, MobilePcpChangeRequest request)
        {
            this.restService.AccessToken = accessToken;
            // The member number in the path comes from the request itself, and the whole request
            // is sent as the JSON body.
            return await this.restService.PostJsonAsync<EmptyResponse>("members/" + request.MemberNumber + "/ChangePcp", request);
        }
    }
}
