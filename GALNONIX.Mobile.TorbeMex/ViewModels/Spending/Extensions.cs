/*
 * Helpers for spending responses from the members API.
 */
using System.Linq;
using GALNONIX.Api.Members.Contracts.Spending;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.Spending
{
    public static class Extensions
    {
        /// <summary>
        /// Narrows each tier's Members list to entries matching memberNumber and returns the same
        /// object after changing it in place. A null response, null tier list or null Members list
        /// passes through unchanged, and null member entries are dropped.
        /// </summary>
        public static GetSpendingResponse FilterToMember(this GetSpendingResponse spending, string memberNumber)
        {
            spending?.Tiers?.ForEach(t =>
            {
                t.Members = t.Members?.Where(m => m?.MemberNumber == memberNumber).ToList();
            });

            return spending;
        }

        // Use tier # as indicator.
        public static bool IsTripleTierHmo(this GetSpendingResponse spending)
        {
            // True only when there are at least three tiers and IsHmo is true. A null response or
            // null tier list gives false.
            return spending?.Tiers?.Count >= 3 && (spending?.IsHmo ?? false);
        }
    }
}
