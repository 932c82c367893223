/*
 * Provider details for a claim; the constructor starts Types as an empty array rather than null.
 */
using System;
using System.Collections.Generic;

namespace GALNONIX.Api.Claims.Contracts
{
    public class ProviderContract
    {
        public ProviderContract() => this.Types = new string[] { };

        public string Name { get; set; }

        public string ProviderNumber { get; set; }

        public bool UseLink { get; set; }

        public DateTime? EffectiveDate { get; set; }

        public bool IsPrimary { get; set; }

        /// <summary>
        /// Declared internal, so only code in this assembly can read or set Types.
        /// </summary>
        internal IEnumerable<string> Types { get; set; }
    }
}
