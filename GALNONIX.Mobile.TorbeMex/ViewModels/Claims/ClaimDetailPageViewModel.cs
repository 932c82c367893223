/*
 * Backs the claim detail page. At construction it reads session credentials and services from the
 * injected dependency service. On load it formats the selected claim's header dates and totals,
 * sets up the EOB command, and fetches the claim's line details. Claim must be set before loading,
 * because CustomLoadAsync dereferences Claim.ClaimHeader without checks. The EOB command downloads
 * nothing itself: it pushes a PdfPage with a delegate that the page can call to fetch the file
 * through the claim service.
 */
using System;


using GALNONIX.Mobile.TorbeMex.ViewModels;
using GALNONIX.Mobile.Shared.Models;
using Xamarin.Forms;
using GALNONIX.Mobile.Shared.Services;
using GALNONIX.Mobile.TorbeMex.Models;
using GALNONIX.Mobile.TorbeMex.Views;
using System.Windows.Input;
using GALNONIX.Api.Claims.Contracts;
using GALNONIX.Mobile.Shared;
using System.Threading.Tasks;
using GALNONIX.Mobile.TorbeMex.Services;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.Claims
{
    public class ClaimDetailPageViewModel : BaseNavBarViewModel
    {
        /// <summary>
        /// Read once at construction, and null if no Session is resolved. A later change to the
        /// session is not seen by this instance.
        /// </summary>
        private readonly string accessToken;
        private readonly string activeMemberNumber;

        private readonly IClaimService claimService;
        private readonly Themer themer;

        public ClaimDetailPageViewModel () : this (new DependencyServiceWrapper ())
        {
        }

        public ClaimDetailPageViewModel (IDependencyService dependencyService) : base (dependencyService)
        {
            accessToken = dependencyService.Get<Session>()?.AccessToken;
            activeMemberNumber = dependencyService.Get<Session>()?.ActiveMemberNumber;
            themer = dependencyService.Get<Themer> ();
            claimService = dependencyService.Get<IClaimService> ();
            // Replaces Navigation with the resolved INavigation, which NavigateToFile then pushes
            // onto.
            Navigation = dependencyService.Get<INavigation> ();
            ShowBackIcon = true;
            HeaderText = "Claim Detail";
        }

        private ClaimHeaderModel claim;
        public ClaimHeaderModel Claim
        {
            get => claim;
            set => SetProperty (ref claim, value);
        }

        private bool showEob;
        public bool ShowEob
        {
            get => showEob;
            set => SetProperty (ref showEob, value);
        }

        private string receivedDate;
        public string ReceivedDate
        {
            get => receivedDate;
            private set => SetProperty (ref receivedDate, value);
        }

        private string processedDate;
        public string ProcessedDate
        {
            get => processedDate;
            private set => SetProperty (ref processedDate, value);
        }

        private string otherInsurance;
        public string OtherInsurance
        {
            get => otherInsurance;
            private set => SetProperty (ref otherInsurance, value);
        }

        private ICommand onEobClicked;
        public ICommand OnEobClicked
        {
            get => onEobClicked;
            private set => SetProperty (ref onEobClicked, value);
        }

        private System.Collections.Generic.List<ClaimDetail> details;
        public System.Collections.Generic.List<ClaimDetail> Details
        {
            get => details;
            private set => SetProperty (ref details, value);
        }

        private Xamarin.Forms.ImageSource pdfIcon;
        public Xamarin.Forms.ImageSource PdfIcon
        {
            get => pdfIcon;
            set => SetProperty (ref pdfIcon, value);
        }

        /// <summary>
        /// All formatting happens before the await, so header fields are set before the detail
        /// request finishes. A missing received or processed date becomes an empty string. ShowEob
        /// is true for every value except ShowEob.No.
        /// </summary>
        protected override async Task CustomLoadAsync ()
        {
            PdfIcon = themer.GetImageSource ("pdf.png");
            ReceivedDate = Claim.ClaimHeader.ReceivedDate?.ToString ("d") ?? string.Empty;
            ProcessedDate = Claim.ClaimHeader.ProcessDate?.ToString ("d") ?? string.Empty;
            OtherInsurance = Claim.ClaimHeader.Totals.OtherInsurance.ToString ("C");
            ShowEob = Claim.ClaimHeader.ShowEob != GALNONIX.Api.Claims.Contracts.ShowEob.No;

            // The lambda reads Claim when tapped, not when the command is built, so it uses
            // whichever Claim is current at that moment.
            OnEobClicked = new Command (async () =>
            {
                await NavigateToFile ("EOB",
                    () => claimService.GetEob (accessToken, new EobRequest
                    {
                        ClaimId = Claim.ClaimHeader.Id,
                        MemberNumber = Claim.ClaimHeader.Member.Number,
                        ViewingMemberNumber = activeMemberNumber
                    }));
            });

            // Details is replaced only when Validate accepts the result. Otherwise it keeps its
            // previous value, which is null on a first load.
            var detail = await claimService.Detail (accessToken, activeMemberNumber, Claim.ClaimHeader.Id);
            if (Validate (detail))
            {
                Details = detail.Model.Details;
            }
        }

        /// <summary>
        /// The factory is passed unevaluated, so GetEob runs only if and when PdfPage invokes it.
        /// </summary>
        private Task NavigateToFile (string pageTitle, System.Func<Task<Errorable<DownloadFileResult>>> GetDownloadTask)
        {
            return Navigation.PushAsync (new PdfPage (pageTitle, GetDownloadTask));
        }
    }
}
