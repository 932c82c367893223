/*
 * Holds one plan entry for an account switcher and returns one of two fixed characters as its
 * icon.
 */
namespace GALNONIX.Mobile.TorbeMex.Models
{
    public class AccountSwitcherModel
    {
        public string PlanName { get; set; }
        public string PlanType { get; set; }
        public string MemberNumber { get; set; }
        public string AccountIcon
        {
            get
            {
                // The match is exact and case-sensitive, so null or "dental" gets the other
                // character.
                if (PlanType == "Dental")
                    return "\ue91d";

                return "\ue91c";
            }
        }
    }
}
