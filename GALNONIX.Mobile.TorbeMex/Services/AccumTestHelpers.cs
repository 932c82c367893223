/*
 * Builds a member number by replacing its trailing person suffix with another, e.g. "12345601"
 * with "02" gives "12345602".
 */
namespace GALNONIX.Mobile.TorbeMex.Services
{
    public static class AccumTestHelpers
    {
        public static string GetMemberNumber(this string memberNumber, string personNumber)
        {
            // A null in either argument yields null.
            if (memberNumber == null || personNumber == null)
            {
                return null;
            }

            return memberNumber.Substring(0, memberNumber.Length - personNumber.Length) + personNumber;
        }
    }
}
