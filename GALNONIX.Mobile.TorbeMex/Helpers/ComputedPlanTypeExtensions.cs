/*
 * Classifies a computed plan type as Medicare when it equals one of four listed values.
 */
using System.Collections.Generic;
using System.Linq;
using GALNONIX.Api.Members.Contracts;

namespace GALNONIX.Mobile.TorbeMex.Helpers
{
    public static class ComputedPlanTypeExtensions
    {
        public static bool IsMedicare(this ComputedPlanType type)
        {
            // Contains compares by equality, so a value that combines a listed flag with other
            // flags matches none of them.
            return new List<ComputedPlanType>
            {
                ComputedPlanType.QualifiedHmo,
                ComputedPlanType.UnqualifiedHmo,
                ComputedPlanType.HmoZone,
                ComputedPlanType.MedicareSupplement
            }.Contains(type);
        }
    }
}
