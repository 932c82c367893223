using System;

using GALNONIX.Api.Providers.Contracts;

namespace GALNONIX.Mobile.TorbeMex
{
    public static class StringExtensions
    {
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

        public static string ToMilesString(this double? value)
        {
            if (value == null)
            {
                return null;
            }
            return value.Value.ToString("0.0") + "mi";
        }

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

        public static int GetInt(string str)
        {
            return int.TryParse(str, out int value) ? value : 0;
        }

        public static bool GetBool(string str)
        {
            return bool.TryParse(str, out bool value) && value;
        }

        public static DateTime? GetUnixEpochDateTime(string str)
        {
            return long.TryParse(str, out long seconds) ? DateTimeOffset.FromUnixTimeSeconds(seconds).LocalDateTime : default(DateTime?);
        }
    }
}
