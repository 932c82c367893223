/*
 * Formats numbers and shortens strings for display.
 */
using System.Diagnostics.CodeAnalysis;

namespace GALNONIX.Mobile.Shared
{
    public static class ToStringExtensions
    {
        public static string ToDollarString([SuppressMessage("ReSharper", "UnusedParameter.Global")] this decimal value)
        {
            // https://docs.microsoft.com/en-us/dotnet/standard/base-types/standard-numeric-format-strings
            return value.ToString("c0");
        }

        /// <summary>
        /// Null stays null, and a string no longer than maxLength is returned as is. Otherwise the
        /// string is cut and the suffix appended, so "abcdef" with 3 and "..." gives "abc...", six
        /// characters in all.
        /// </summary>
        public static string ToSubString(this string value, int maxLength, string appendedIfTruncated = null)
        {
            if (value == null)
            {
                return null;
            }

            if (value.Length <= maxLength)
            {
                return value;
            }

            return value.Substring(0, maxLength) + appendedIfTruncated;
        }
    }
}
