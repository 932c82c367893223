/*
 * Turns a Revo payment login result into text the user can read, or null when there is nothing to
 * report.
 */
using GALNONIX.Api.Members.Contracts;

namespace GALNONIX.Mobile.TorbeMex.Helpers
{
    public static class BillPayHelper
    {
        public static string GetUserFriendlyRevoError(this RevoAuth auth)
        {
            // The ZX103 code is checked first, so its specific explanation wins even when
            // ErrorMessage is also set.
            if (auth.ErrorCode == "ZX103")
            {
                return "Your account on our online premium bill pay tool hasn't been set up yet. It will be ready when you get your first bill. If you’ve already gotten a bill for this account, contact Customer Service at the number on the back of your ID card.";
            }
            else if (!string.IsNullOrEmpty(auth.ErrorMessage))
            {
                return "An error occurred while trying to log in to Revo Payments.";
            }

            // Null here means a code other than ZX103 and an empty or null ErrorMessage.
            return null;
        }
    }
}
