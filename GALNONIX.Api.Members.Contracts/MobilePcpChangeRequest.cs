/*
 * Carries a request to change a member's Pcp to the named provider from an effective date, with
 * name and email fields.
 */
using System;

namespace GALNONIX.Api.Members.Contracts
{
    public class MobilePcpChangeRequest
    {
        public DateTime EffectiveDate { get; set; }
        public string MemberNumber { get; set; }
        public string ProviderName { get; set; }
        public string ProviderNumber { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
    }
}
