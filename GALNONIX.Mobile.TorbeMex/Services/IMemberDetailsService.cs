/*
 * Declares the member data the app reads: profile and member records, benefits, family, spending,
 * care gaps, premiums, downloadable documents and primary care changes. Most calls take an access
 * token and member number and return an Errorable. GetLogo takes only a member number,
 * GetUserDetailsAsync and GetLegalPdfUrls take only a token, and ChangePcpAsync takes a token and
 * a request.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using GALNONIX.Api.Letters.Contracts;
using GALNONIX.Api.Members.Contracts;
using GALNONIX.Api.Members.Contracts.Spending;
using GALNONIX.Mobile.TorbeMex.Models;
using GALNONIX.Mobile.Shared.Models;
using GALNONIX.Mobile.Shared.Services;

namespace GALNONIX.Mobile.TorbeMex.Services
{
    public interface IMemberDetailsService
    {
        Task<Errorable<UserDetailsModel>> GetUserDetailsAsync(string accessToken);

        Task<Errorable<MobileMember>> GetMobileMemberAsync(string accessToken, string memberNumber);

        Task<Errorable<CustomerServiceInformation>> GetCustomerServiceInformationAsync(string accessToken, string memberNumber);

        Task<Errorable<Benefits>> GetMemberBenefits(string accessToken, string memberNumber);

        Task<Errorable<RevoAuth>> GetRevoAuthorizationAsync(string accessToken, string memberNumber, string email, bool isSytato);

        /// <summary>
        /// The PDF getters all return DownloadFileResult. Wellness and formulary also need plan and
        /// group ids, and letters need a GetLetterRequest.
        /// </summary>
        Task<Errorable<DownloadFileResult>> GetSbcPdf(string accessToken, string memberNumber);

        Task<Errorable<DownloadFileResult>> GetDocPdf(string accessToken, string memberNumber);

        Task<Errorable<DownloadFileResult>> GetWellnessPdf(string accessToken, string memberNumber, string planId, string groupId);

        Task<Errorable<DownloadFileResult>> GetFormularyPdf(string accessToken, string memberNumber, string planId, string groupId);

        Task<Errorable<DownloadFileResult>> GetLetterPdf(string accessToken, string memberNumber, GetLetterRequest request);

        /// <summary>
        /// Returns an ObservableCollection, which raises change notifications when items are added
        /// or removed.
        /// </summary>
        Task<Errorable<ObservableCollection<MobileMemberDemographics>>> GetFamily(string accessToken, string memberNumber);
        
        Task<Errorable<GetSpendingResponse>> GetSpendingAsync(string accessToken, string memberNumber, string benefitPeriodKey);

        /// <summary>
        /// The attribute has no error flag, so callers still build and only see a warning.
        /// </summary>
        [System.Obsolete("transitioned to using memberportal.example/legal for all docs; not completely removed because still exists in broker app")]
        Task<Errorable<LegalPdfUrls>> GetLegalPdfUrls(string accessToken);

        Task<Errorable<FeatureAvailability>> GetNurseContactAvailability(string accessToken, string memberNumber, string groupId, string planCode);

        Task<Errorable<GetDefaultDateRangeResponse>> GetDefaultDates(string accessToken, string memberNumber);

        Task<Errorable<FormularyLink>> GetFormularyLink(string accessToken, string memberNumber, string planCode, string groupId);

        /// <summary>
        /// Like GetPcpChangeStatusAsync, this takes a useCache flag that the caller must pass
        /// explicitly, with no default.
        /// </summary>
        Task<Errorable<List<CareGap>>> GetCareGaps(string accessToken, string memberNumber, bool useCache);

        Task<Errorable<List<PremiumBillingDetail>>> GetPremium(string accessToken, string memberNumber);

        /// <summary>
        /// Takes the request object instead of a separate member number.
        /// </summary>
        Task<Errorable<EmptyResponse>> ChangePcpAsync(string accessToken, MobilePcpChangeRequest request);

        Task<Errorable<MobilePcpChangeStatusResponse>> GetPcpChangeStatusAsync(string accessToken, string memberNumber, bool useCache);

        Task<Errorable<MobileLogo>> GetLogo(string memberNumber);
    }
}
