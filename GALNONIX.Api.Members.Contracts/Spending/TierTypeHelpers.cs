/*
 * Extension methods that turn a TierType into display text and parse stored codes back into a
 * TierType. Name, title and definition each switch on the tier and on a triple-tier flag, which
 * relabels In-Network and Out-of-Network as Tier 2 and Tier 3. Preferred, Nonpreferred and any
 * unlisted value fall to the default branch and return null.
 */
using System;

namespace GALNONIX.Api.Members.Contracts.Spending
{
    public static class TierTypeHelpers
    {
        /// <summary>
        /// Tier1 reads "Tier 1" whatever the flag is; InNetwork with the flag set yields "Tier 2".
        /// </summary>
        public static string GetName(this TierType type, bool isTripleTierHmo)
        {
            switch (type)
            {
                case TierType.Tier1:
                    return "Tier 1";
                case TierType.InNetwork:
                    return !isTripleTierHmo ? "In-Network" : "Tier 2";
                case TierType.OutOfNetwork:
                    return !isTripleTierHmo ? "Out-of-Network" : "Tier 3";
                default:
                    return null;
            }
        }

        public static string GetTitle(this TierType type, bool isTripleTierHmo)
        {
            // Builds the shared triple-tier title; for example, tier 2 gives "Tier 2 Deductible &
            // Out-of-Pocket Spending".
            string getTripleTierHmoText(int tier)
            {
                return String.Format("Tier {0} Deductible & Out-of-Pocket Spending", tier);
            }

            switch (type)
            {
                case TierType.Tier1:
                    return !isTripleTierHmo ? "Preferred Providers (Tier 1) Network Deductible & Out-of-Pocket Spending" : getTripleTierHmoText(1);
                case TierType.InNetwork:
                    return !isTripleTierHmo ? "In-Network Deductible & Out-of-Pocket Spending" : getTripleTierHmoText(2);
                case TierType.OutOfNetwork:
                    return !isTripleTierHmo ? "Out-of-Network Deductible & Out-of-Pocket Spending" : getTripleTierHmoText(3);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Unlike the other two methods, Tier1 without the flag returns an empty string rather than
        /// null, and OutOfNetwork ignores the flag.
        /// </summary>
        public static string GetDefinition(this TierType type, bool isTripleTier)
        {
            switch (type)
            {
                case TierType.Tier1:
                    return isTripleTier ? "Get the most coverage from these providers" : string.Empty;
                case TierType.InNetwork:
                    return isTripleTier ? "Covered, but with more out-of-pocket costs than Tier 1" : "Get the most coverage from these providers";
                case TierType.OutOfNetwork:
                    return "Health plan does not have a contract for reduced rates with a provider; services received out-of-network generally cost much more";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Matching ignores case but not surrounding spaces, so "TIER1" and "T" give Tier1 while "
        /// tier1" gives null; null, empty or blank input also gives null.
        /// </summary>
        public static TierType? GetTierType(this string val)
        {
            if (string.IsNullOrWhiteSpace(val))
            {
                return null;
            }

            val = val.ToLowerInvariant();
            switch (val)
            {
                case "tier1":
                case "t":
                    return TierType.Tier1;
                case "innetwork":
                // The letter p maps to InNetwork, not Preferred; no code here yields Preferred or
                // Nonpreferred.
                case "p":
                    return TierType.InNetwork;
                case "outofnetwork":
                case "n":
                    return TierType.OutOfNetwork;
                default:
                    return null;
            }
        }
    }

}
