/*
 * Groups the options offered for building search criteria: an external directory, tier-one and
 * non-network flags, and the available state directories and provider types.
 */
using System.Collections.Generic;

namespace GALNONIX.Api.Providers.Contracts
{
    public class CriteriaOptions
    {
        public ExternalDirectory ExternalDirectory { get; set; }
        public bool ShowTierOneOption { get; set; }
        public bool IsNonNetwork { get; set; }
        /// <summary>
        /// Both lists start empty rather than null, so callers can add to or enumerate them without
        /// a null check.
        /// </summary>
        public List<StateDirectory> StateDirectories { get; set; } = new List<StateDirectory>();
        public List<ProviderTypeOption> ProviderTypes { get; set; } = new List<ProviderTypeOption>();
    }
}
