/*
 * Maps short codes to theme types without regard to case or surrounding whitespace, so " HA" gives
 * ThemeType.Ha.
 */
using GALNONIX.Mobile.Shared;

namespace GALNONIX.Mobile.TorbeMex.Helpers
{
    public static class ThemeTypeExtensions
    {
        public static ThemeType? GetThemeType(this string value)
        {
            switch (value?.ToLowerInvariant().Trim())
            {
                case "ha":
                    return ThemeType.Ha;
                case "nw":
                    return ThemeType.Miletra;
                case "om":
                    return ThemeType.Selvitec;
                case "si":
                    return ThemeType.Ixlatec;
                case "fm":
                    return ThemeType.Zenverel;
                case "fc":
                    return ThemeType.Evnono;
                default:
                    // Null, empty or unrecognized codes give null rather than a default theme,
                    // leaving the fallback to the caller.
                    return null;
            }
        }
    }
}
