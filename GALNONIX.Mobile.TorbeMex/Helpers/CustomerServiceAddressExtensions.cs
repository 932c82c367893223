/*
 * Formats a customer service address as four newline-separated lines, returning null rather than
 * an empty result.
 */
using GALNONIX.Api.Members.Contracts;

namespace GALNONIX.Mobile.TorbeMex.Helpers
{
    public static class CustomerServiceAddressExtensions
    {
        public static string ToAddressString(this CustomerServiceAddress address)
        {
            if (address == null)
            {
                return null;
            }

            // Null parts concatenate as empty strings; Trim strips only the outer newlines, so
            // empty middle parts leave blank lines, while all-empty parts trim to nothing and
            // return null below.
            var addressString = (address?.Attn + "\n" + address?.Name + "\n" + address?.AddressLine + "\n" + address?.CityStateZip).Trim();
            if (string.IsNullOrWhiteSpace(addressString))
            {
                return null;
            }

            return addressString;
        }
    }
}
