/*
 * Decides whether the active member may change the PCP of a given member.
 */
using GALNONIX.Api.Members.Contracts;
using GALNONIX.Mobile.Shared.Helpers;

namespace GALNONIX.Mobile.TorbeMex.Helpers
{
    public static class PcpChangeHelper
    {
       public static bool CanChangePcp(this MobileMemberDemographics member, MobileMemberDemographics activeMember)
        {
            // Refuses a missing target, an active member with no number, a target not allowed to
            // change or not active, or a PcpNumber of PCPNRQ in any case.
            if (member == null ||
                string.IsNullOrEmpty(activeMember.Number) ||
                !member.IsPcpChangeAllowed ||
                !member.IsActive ||
                ("PCPNRQ".Equals(member.PcpNumber, System.StringComparison.OrdinalIgnoreCase)))
            {
                return false;
            }

            //If they are not going to themselves then they must be a dependent under the age of 18.
            if (activeMember.Number != member.Number)
            {
                // Another member's PCP can be changed only while that member's age today is under
                // 18.
                if (member.DateOfBirth.Value.AgeAt(System.DateTime.Today) >= 18)
                {
                    return false;
                }
            }

            var relationship = activeMember.RelationshipToSubscriber.ToRelationshipEnum();

            // After the checks above, only the subscriber, the member themselves, or an active
            // member whose relationship maps to spouse may change it.
            return (activeMember.IsSubscriber || activeMember.Number == member.Number || relationship.IsSpouse());
        }
    }
}
