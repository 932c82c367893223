/*
 * Extension and helper methods that turn text into typed values (gender, search radius, language
 * filter, integers, booleans, Unix times, grid lengths and font sizes) and format distances back
 * into text. They also map state codes to full state names. Most parsers trim input, ignore case
 * and fall back to null, 0 or false instead of throwing. GetGridLength is the exception: it throws
 * on text it can't parse as a number.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using GALNONIX.Api.Providers.Contracts;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex
{
    public static class StringExtensions
    {
        /// <summary>
        /// Ignores case and surrounding whitespace, so "M" or " male " give Male; anything else,
        /// including null, gives null.
        /// </summary>
        public static Gender? ToGender(this string str)
        {
            switch (str?.ToLowerInvariant().Trim())
            {
                case "male":
                case "m":
                    return Gender.Male;

                case "female":
                case "f":
                    return Gender.Female;

                default:
                    return null;
            }
        }

        /// <summary>
        /// Only the five exact phrases are recognised after lower-casing and trimming. For example
        /// "25 Miles" gives 25, but "25 mi" or "25" give null.
        /// </summary>
        public static double? ToDistance(this string str)
        {
            switch (str?.ToLowerInvariant().Trim())
            {
                case "5 miles":
                    return 5;
                case "10 miles":
                    return 10;
                case "25 miles":
                    return 25;
                case "50 miles":
                    return 50;
                case "100 miles":
                    return 100;

                default:
                    return null;
            }
        }

        /// <summary>
        /// Formats one decimal place in the current culture, followed by "mi" with no space, so 12
        /// becomes "12.0mi"; null stays null.
        /// </summary>
        public static string ToMilesString(this double? value)
        {
            if (value == null)
            {
                return null;
            }
            return value.Value.ToString("0.0") + "mi";
        }

        /// <summary>
        /// Null, empty, whitespace-only and "any" in any casing mean no language filter and return
        /// null. Other values keep their casing and are only trimmed.
        /// </summary>
        public static string ToLanguage(this string str)
        {
            switch (str?.ToLowerInvariant().Trim())
            {
                case "":
                case null:
                case "any":
                    return null;

                default:
                    return str.Trim();
            }
        }

        /// <summary>
        /// Null or unparseable text gives 0, so a real 0 can't be told apart from a failed parse.
        /// </summary>
        public static int GetInt(string str)
        {
            return int.TryParse(str, out int value) ? value : 0;
        }

        public static bool GetBool(string str)
        {
            // "true" in any casing gives true; "false", null and any other text give false.
            return bool.TryParse(str, out bool value) && value;
        }

        public static DateTime? GetUnixEpochDateTime(string str)
        {
            // Reads seconds since the Unix epoch and converts them to device local time.
            // Unparseable text gives null, and a value outside DateTimeOffset's range makes
            // FromUnixTimeSeconds throw.
            return long.TryParse(str, out long seconds) ? DateTimeOffset.FromUnixTimeSeconds(seconds).LocalDateTime : default(DateTime?);
        }

        /// <summary>
        /// Null, empty or "Auto" give Auto, and "*" gives one star; these keywords are
        /// case-sensitive. "2*" gives a 2-star length and "40" gives 40 absolute. Numbers use the
        /// invariant culture, so "1.5" needs a dot, and any other text throws from double.Parse.
        /// </summary>
        public static GridLength GetGridLength(this string str)
        {
            switch (str?.Trim())
            {
                case null:
                case "":
                case "Auto":
                    return GridLength.Auto;
                case "*":
                    return GridLength.Star;
            }

            var value = str.Trim();
            if (value.EndsWith("*"))
            {
                return new GridLength(double.Parse(value.TrimEnd('*'), CultureInfo.InvariantCulture), GridUnitType.Star);
            }

            return new GridLength(double.Parse(value, CultureInfo.InvariantCulture), GridUnitType.Absolute);
        }

        public static double ToFontSize(this string str)
        {
            // Delegates to the Xamarin FontSizeConverter, which accepts numbers and named sizes.
            return (double)new FontSizeConverter().ConvertFromInvariantString(str);
        }

        public static string GetLast(this string str, int count)
        {
            if (str == null)
            {
                return null;
            }
            // Returns the last count characters, or the whole string when it is no longer than
            // count: ("123456789", 4) gives "6789", and ("12", 4) gives "12".
            return str.Length <= count ? str : str.Substring(str.Length - count);
        }

        public static string GetFullStateName(this string str)
        {
            // Looks up the trimmed code ignoring case, so "ca " gives California. Unknown codes
            // and null come back unchanged and untrimmed.
            return str != null && StateNames.TryGetValue(str.Trim(), out string name) ? name : str;
        }

        /// <summary>
        /// Two-letter codes matched with OrdinalIgnoreCase; the map also covers DC and some
        /// territories.
        /// </summary>
        private static readonly Dictionary<string, string> StateNames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "AL", "Alabama" }, { "AK", "Alaska" }, { "AZ", "Arizona" }, { "AR", "Arkansas" }, { "CA", "California" },
            { "CO", "Colorado" }, { "CT", "Connecticut" }, { "DE", "Delaware" }, { "DC", "District of Columbia" }, { "FL", "Florida" },
            { "GA", "Georgia" }, { "HI", "Hawaii" }, { "ID", "Idaho" }, { "IL", "Illinois" }, { "IN", "Indiana" },
            { "IA", "Iowa" }, { "KS", "Kansas" }, { "KY", "Kentucky" }, { "LA", "Louisiana" }, { "ME", "Maine" },
            { "MD", "Maryland" }, { "MA", "Massachusetts" }, { "MI", "Michigan" }, { "MN", "Minnesota" }, { "MS", "Mississippi" },
            { "MO", "Missouri" }, { "MT", "Montana" }, { "NE", "Nebraska" }, { "NV", "Nevada" }, { "NH", "New Hampshire" },
            { "NJ", "New Jersey" }, { "NM", "New Mexico" }, { "NY", "New York" }, { "NC", "North Carolina" }, { "ND", "North Dakota" },
            { "OH", "Ohio" }, { "OK", "Oklahoma" }, { "OR", "Oregon" }, { "PA", "Pennsylvania" }, { "RI", "Rhode Island" },
            { "SC", "South Carolina" }, { "SD", "South Dakota" }, { "TN", "Tennessee" }, { "TX", "Texas" }, { "UT", "Utah" },
            { "VT", "Vermont" }, { "VA", "Virginia" }, { "WA", "Washington" }, { "WV", "West Virginia" }, { "WI", "Wisconsin" },
            { "WY", "Wyoming" }, { "PR", "Puerto Rico" }, { "GU", "Guam" }, { "VI", "U.S. Virgin Islands" }
        };
    }
}
