/*
 * Claim search criteria: member identifiers, a date range, and paging and sort settings.
 */
using System;

namespace GALNONIX.Api.Claims.Contracts
{
    public class ClaimSearchRequest
    {
        public bool AllFamilyMembers { get; set; }
        public string MemberNumber { get; set; }
        public string SubscriberNumber { get; set; }
        public string UserMemberNumber { get; set; }
        public DateTime DateFrom { get; set; }
        public DateTime DateTo { get; set; }
        /// <summary>
        /// Starts with default settings: page size and page number are zero, and the sort field is
        /// ClaimNumber, the enum's zero value.
        /// </summary>
        public SortInformation<ClaimSearchSort> SortInformation { get; set; } = new SortInformation<ClaimSearchSort>();
    }
}
