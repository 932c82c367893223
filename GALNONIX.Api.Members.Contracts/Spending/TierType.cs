/*
 * Spending tiers; TierOne is an alias equal to Tier1, value 1.
 */
namespace GALNONIX.Api.Members.Contracts.Spending
{
    public enum TierType
    {
        Tier1 = 1,
        InNetwork = 2,
        OutOfNetwork = 3,
        TierOne = Tier1,
        Preferred = 4,
        Nonpreferred = 5
    }
}
