/*
 * Data contract for one claim's header: a mutable set of properties with no behavior. Every nested
 * object and collection property starts as an empty instance, so a new header can be filled by
 * adding to Notes, Details or Notifications, or by setting fields on Member, Totals or
 * ServicingProvider, without null checks. A caller that assigns null to one of them gives up that
 * guarantee.
 */
using System;
using System.Collections.Generic;

namespace GALNONIX.Api.Claims.Contracts
{
    public class ClaimHeader
    {
        public int Id { get; set; }

        public string Number { get; set; }

        public DateTime ServiceDate { get; set; }

        /// <summary>
        /// Nullable, unlike ServiceDate, so a header can exist with no process date recorded.
        /// </summary>
        public DateTime? ProcessDate { get; set; }

        public ClaimType Type { get; set; }

        public string Message { get; set; }

        public ClaimMember Member { get; set; } = new ClaimMember();

        public string AccountNumber { get; set; }
        public string PlaceOfService { get; set; }
        public string PlaceOfServiceCode { get; set; }
        public ShowEob ShowEob { get; set; }
        public DateTime? ReceivedDate { get; set; }
        public DateTime? OriginalReceiveDate { get; set; }
        public string Status { get; set; }
        public string IpaCode { get; set; }
        public string IpaDescription { get; set; }
        public string ProviderType { get; set; }
        public string ParticipatingType { get; set; }
        public string GroupName { get; set; }
        public string GroupNumber { get; set; }
        public string BenefitPlanInformation { get; set; }
        public string AuthorizationNumber { get; set; }
        public int? AuthorizationId { get; set; }
        public string PlanType { get; set; }
        public string Entity { get; set; }
        public string PendingMessage { get; set; }
        public bool ShowClaimMessage { get; set; }
        public bool IsComplete { get; set; }
        public bool ShowTotalMemberResponsibility { get; set; }
        public string TaxId { get; set; }
        public bool IsMemberRemit { get; set; }
        public bool CanSubmitInquiry { get; set; }
        public bool IsHipaaRestricted { get; set; }

        public ClaimAmount Totals { get; set; } = new ClaimAmount();

        /// <summary>
        /// Keyed by NotificationType, so each type appears at most once; calling Add twice with the
        /// same type throws instead of combining the values.
        /// </summary>
        public Dictionary<NotificationType, int> Notifications { get; set; } = new Dictionary<NotificationType, int>();

        public List<ClaimNote> Notes { get; set; } = new List<ClaimNote>();

        /// <summary>
        /// Declared as IEnumerable although it starts as a List, so callers cannot add through this
        /// property without casting or replacing the sequence.
        /// </summary>
        public IEnumerable<Diagnosis> Diagnoses { get; set; } = new List<Diagnosis>();

        public List<ClaimDetail> Details { get; set; } = new List<ClaimDetail>();

        public List<int> ReprocessingRequests { get; set; } = new List<int>();

        public ProviderContract ServicingProvider { get; set; } = new ProviderContract();
    }
}
