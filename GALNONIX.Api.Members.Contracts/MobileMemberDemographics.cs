/*
 * Carries a member's contact and demographic data, assigned providers and Pcp fields. The only
 * computed member is IsActive, which reads TermDate and StartingDate. Providers and Phones start
 * as empty lists.
 */
using System;
using System.Collections.Generic;
using GALNONIX.Api.Providers.Contracts;

namespace GALNONIX.Api.Members.Contracts
{
    /// <summary>
    /// used to return a slightly abbreviated version of the Demographics contract
    /// </summary>
    public class MobileMemberDemographics
    {
        public string Number { get; set; }
        public string LastName { get; set; }
        public string FirstName { get; set; }
        public DateTime? DateOfBirth { get; set; }
        public string Gender { get; set; }
        public string MaritalStatus { get; set; }
        public string RelationshipToSubscriber { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string County { get; set; }
        /// <summary>
        /// With no TermDate the member is active. Otherwise the term must be today or later and
        /// must differ from StartingDate, so starting and terminating on the same future day counts
        /// as inactive. A null StartingDate never matches a set TermDate.
        /// </summary>
        public bool IsActive => TermDate == null || (TermDate >= DateTime.Today && TermDate != StartingDate);
        public bool IsOutOfArea { get; set; }
        public List<Provider> Providers { get; set; } = new List<Provider>();
        public bool IsHipaaRestricted { get; set; }
        public DateTime? TermDate { get; set; }
        public DateTime? StartingDate { get; set; }
        public List<string> Phones { get; set; } = new List<string>();
        public bool IsPcpChangeAllowed { get; set; }
        public string PcpNumber { get; set; }
        public string PcpName { get; set; }
        public bool IsSubscriber { get; set; }
    }
}
