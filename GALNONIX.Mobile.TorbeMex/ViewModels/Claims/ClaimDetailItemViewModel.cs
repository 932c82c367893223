/*
 * Turns one ClaimDetail into display strings and visibility flags for a single claim line, and
 * holds a show/hide toggle for its expanded amounts. A caller sets ClaimDetail and then calls
 * Translate. Until that call every bound text, amount and flag stays at its default, and
 * OnShowHideClicked is null. Translate reads the detail once, so later changes to ClaimDetail are
 * not shown until Translate runs again. Running it again also collapses the details and replaces
 * the toggle command.
 */
using GALNONIX.Api.Claims.Contracts;
using GALNONIX.Mobile.Shared;
using GALNONIX.Mobile.Shared.Services;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.Claims
{
    public class ClaimDetailItemViewModel : BaseNavBarViewModel
    {
        /// <summary>
        /// Delegates with a new DependencyServiceWrapper, so code that cannot inject a service gets
        /// the same base setup as the injecting constructor.
        /// </summary>
        public ClaimDetailItemViewModel () : this (new DependencyServiceWrapper ())
        {
        }

        public ClaimDetailItemViewModel (IDependencyService dependencyService) : base (dependencyService)
        {
        }

        /// <summary>
        /// Source of every derived property below. It must be non-null, with non-null
        /// ProcedureInformation and Amounts, before Translate runs, because Translate dereferences
        /// them without checks.
        /// </summary>
        private ClaimDetail claimDetail;
        public ClaimDetail ClaimDetail
        {
            get => claimDetail;
            set => SetProperty (ref claimDetail, value);
        }

        private string serviceOnText;
        public string ServiceOnText
        {
            get => serviceOnText;
            set => SetProperty (ref serviceOnText, value);
        }

        /// <summary>
        /// False after Translate; only the show/hide command flips it, and it changes together with
        /// ShowDetailsText.
        /// </summary>
        private bool showDetails;
        public bool ShowDetails
        {
            get => showDetails;
            set => SetProperty (ref showDetails, value);
        }

        private string showDetailsText;
        public string ShowDetailsText
        {
            get => showDetailsText;
            set => SetProperty (ref showDetailsText, value);
        }

        private string serviceAndProcedure;
        public string ServiceAndProcedure
        {
            get => serviceAndProcedure;
            set => SetProperty (ref serviceAndProcedure, value);
        }

        private string status;
        public string Status
        {
            get => status;
            set => SetProperty (ref status, value);
        }

        private string billed;
        public string Billed
        {
            get => billed;
            set => SetProperty (ref billed, value);
        }

        private string adjusted;
        public string Adjusted
        {
            get => adjusted;
            set => SetProperty (ref adjusted, value);
        }

        private string deductible;
        public string Deductible
        {
            get => deductible;
            set => SetProperty (ref deductible, value);
        }

        private string copay;
        public string Copay
        {
            get => copay;
            set => SetProperty (ref copay, value);
        }

        private string notCovered;
        public string NotCovered
        {
            get => notCovered;
            set => SetProperty (ref notCovered, value);
        }

        private string otherInsurance;
        public string OtherInsurance
        {
            get => otherInsurance;
            set => SetProperty (ref otherInsurance, value);
        }

        /// <summary>
        /// Filled from Amounts.Net, not from a separate paid field.
        /// </summary>
        private string talviVioPaid;
        public string TalviVioPaid
        {
            get => talviVioPaid;
            set => SetProperty (ref talviVioPaid, value);
        }

        private string yourResponsibility;
        public string YourResponsibility
        {
            get => yourResponsibility;
            set => SetProperty (ref yourResponsibility, value);
        }

        /// <summary>
        /// Created by Translate; the private setter means only this class can replace the command.
        /// </summary>
        private ICommand onShowHide;
        public ICommand OnShowHideClicked
        {
            get => onShowHide;
            private set => SetProperty (ref onShowHide, value);
        }

        private string adjustedReason;
        public string AdjustedReason
        {
            get => adjustedReason;
            set => SetProperty (ref adjustedReason, value);
        }
        private string notCoveredReason;
        public string NotCoveredReason
        {
            get => notCoveredReason;
            set => SetProperty (ref notCoveredReason, value);
        }
        private string statusReason;
        public string StatusReason
        {
            get => statusReason;
            set => SetProperty (ref statusReason, value);
        }

        private string cotivityReason;
        public string CotivityReason
        {
            get => cotivityReason;
            set => SetProperty (ref cotivityReason, value);
        }

        /// <summary>
        /// The four Has* flags decide which reason lines are visible; Translate sets them, not the
        /// reason texts themselves.
        /// </summary>
        private bool hasAdjustedReason;
        public bool HasAdjustedReason
        {
            get => hasAdjustedReason;
            set => SetProperty (ref hasAdjustedReason, value);
        }
        private bool hasNotCoveredReason;
        public bool HasNotCoveredReason
        {
            get => hasNotCoveredReason;
            set => SetProperty (ref hasNotCoveredReason, value);
        }
        private bool hasStatusReason;
        public bool HasStatusReason
        {
            get => hasStatusReason;
            set => SetProperty (ref hasStatusReason, value);
        }

        private bool hasCotivityReason;
        public bool HasCotivityReason
        {
            get => hasCotivityReason;
            set => SetProperty (ref hasCotivityReason, value);
        }


        /// <summary>
        /// Dates use the short date pattern "d" and amounts the currency pattern "C", both from the
        /// current culture, so an amount of 1234.5 becomes "$1,234.50" under en-US.
        /// </summary>
        public void Translate ()
        {
            ServiceOnText = "Service on " + ClaimDetail.SpecificDateOfService.ToString ("d");
            // Joins the date, procedure code and description as "<date> - <code> <description>",
            // with a single space between code and description.
            ServiceAndProcedure = ClaimDetail.SpecificDateOfService.ToString ("d") + " - " + ClaimDetail.ProcedureInformation.Code + " " + ClaimDetail.ProcedureInformation.Description;
            Status = ClaimDetail.Status;
            Billed = ClaimDetail.Amounts.Billed.ToString ("C");
            Adjusted = ClaimDetail.Amounts.Adjusted.ToString ("C");
            Deductible = ClaimDetail.Amounts.Deductible.ToString ("C");
            Copay = ClaimDetail.Amounts.Copay.ToString ("C");
            NotCovered = ClaimDetail.Amounts.NotCovered.ToString ("C");
            OtherInsurance = ClaimDetail.Amounts.OtherInsurance.ToString ("C");
            TalviVioPaid = ClaimDetail.Amounts.Net.ToString ("C");
            YourResponsibility = ClaimDetail.Amounts.MemberResponsibility.ToString ("C");
            // The prefix is added even when the reason is null or empty, since concatenating null
            // adds nothing; whether the line shows is left to the Has* flags below.
            AdjustedReason = "ADJUSTED REASON: " + ClaimDetail.ProviderDiscountReason;
            NotCoveredReason = "NOT COVERED REASON: " + ClaimDetail.NotCoveredReason;
            // Status is uppercased, or empty when null, and StatusReason is appended only when it
            // is not null. For example, "Denied" with reason "Duplicate" gives "DENIED REASON:
            // DUPLICATE". An empty but non-null reason still appends " REASON: ", but
            // HasStatusReason is false in that case.
            var statusString = ClaimDetail.Status?.ToUpper () ?? string.Empty;
            if (ClaimDetail.StatusReason != null)
                statusString += $" REASON: {ClaimDetail.StatusReason.ToUpper ()}";
            StatusReason = statusString;
            CotivityReason = "COTIVITI REASON: " + ClaimDetail.CotivityReason;
            // The adjusted and CotivityReason lines stay hidden when PayStatusCode is "T", even if
            // a reason is present. The not-covered and status reasons ignore PayStatusCode.
            HasAdjustedReason = !string.IsNullOrEmpty (ClaimDetail.ProviderDiscountReason) && ClaimDetail.PayStatusCode != "T";
            HasNotCoveredReason = !string.IsNullOrEmpty (ClaimDetail.NotCoveredReason);
            HasStatusReason = !string.IsNullOrEmpty (ClaimDetail.StatusReason);
            HasCotivityReason = !string.IsNullOrEmpty (ClaimDetail.CotivityReason) && ClaimDetail.PayStatusCode != "T";

            // Resets the toggle so each Translate starts collapsed with "Show".
            ShowDetails = false;
            ShowDetailsText = "Show";

            // The text is chosen from the old ShowDetails before the flag is flipped. Collapsed
            // becomes expanded with "Hide", and expanded becomes collapsed with "Show". Text and
            // flag raise two separate change notifications.
            OnShowHideClicked = new Command (() =>
            {
                if (ShowDetails)
                {
                    ShowDetailsText = "Show";
                }
                else
                {
                    ShowDetailsText = "Hide";

                }
                ShowDetails = !ShowDetails;
            });
        }
    }

}
