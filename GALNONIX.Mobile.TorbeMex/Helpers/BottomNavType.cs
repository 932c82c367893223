/*
 * Enumerates five bottom-navigation tabs, whose members carry implicit values 0 through 4.
 */
namespace GALNONIX.Mobile.TorbeMex.Helpers
{
    public enum BottomNavType
    {
        Home,
        Care,
        Plan,
        Activity,
        More
    }
}
