/*
 * One row of a V2 provider search: a provider shown with a single office, a multiple-office flag,
 * term date and optional distance.
 */
using System;

namespace GALNONIX.Api.Providers.Contracts
{
    public class ProviderSearchResultV2
    {
        public int ProviderId { get; set; }
        public int ProviderAddressDirectoryId { get; set; }

        public string ProviderNumber { get; set; }
        
        public string Name { get; set; }

        public Gender? Gender { get; set; }

        public bool IsTierOne { get; set; }

        public bool IsAcceptingNewPatients { get; set; }

        public Office Office { get; set; }

        /// <summary>
        /// A missing Gender is read as a facility, so giving any record a Gender makes IsFacility
        /// false.
        /// </summary>
        public bool IsFacility => !this.Gender.HasValue;

        public bool HasMultipleOffices { get; set; }

        public DateTime TermDate { get; set; }

        /// <summary>
        /// Distance is nullable, so a row may carry no distance value.
        /// </summary>
        public double? Distance { get; set; }
    }
}
