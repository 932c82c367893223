/*
 * Lists three tiers with explicit values 0, 1 and 2.
 */
namespace GALNONIX.Mobile.TorbeMex.ViewModels.Benefits
{
    public enum TierType
    {
        Preferred = 0,
        Tier1 = 1,
        NonPreferred = 2
    }
}
