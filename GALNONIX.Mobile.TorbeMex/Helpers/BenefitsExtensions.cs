/*
 * Tests whether a benefits record's plan type includes the dental flag, using a bitwise AND so
 * combined flag values still match.
 */
using GALNONIX.Api.Members.Contracts;

namespace GALNONIX.Mobile.TorbeMex.Helpers
{
    public static class BenefitsExtensions
    {
        public static bool IsDental(this Benefits benefits)
        {
            return (benefits.PlanType & ComputedPlanType.Dental) != 0;
        }
    }
}
