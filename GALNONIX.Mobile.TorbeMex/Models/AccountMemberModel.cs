/*
 * Wraps a member together with that member's demographics for display. The label reads "First Last
 * - plan short type"; a null object or plan only leaves its part empty.
 */
using GALNONIX.Mobile.Shared.Helpers;
using GALNONIX.Api.Members.Contracts;

namespace GALNONIX.Mobile.TorbeMex.Models
{
    public class AccountMemberModel
    {
        public AccountMemberModel(MobileMember mobileMember, MobileMemberDemographics mobileMemberDemographics)
        {
            this.MobileMember = mobileMember;
            this.MobileMemberDemographics = mobileMemberDemographics;
        }

        public MobileMember MobileMember { get; private set; }
        public MobileMemberDemographics MobileMemberDemographics { get; private set; }

        public override string ToString()
        {
            // Names come from the demographics, not the member, but the plan type comes from the
            // member.
            return $"{this.MobileMemberDemographics?.FirstName} {this.MobileMemberDemographics?.LastName} - {this.MobileMember?.Plan?.TypeShortDescription}";
        }
    }
}
