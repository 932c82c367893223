/*
 * State directory entry that derives a state-and-coverage key and a flag for term dates within 90
 * days.
 */
using System;

namespace GALNONIX.Api.Providers.Contracts
{
    public class StateDirectory
    {
        public string Name { get; set; }
        public string State { get; set; }
        public CoverageType? CoverageType { get; set; }
        /// <summary>
        /// Null unless both State and CoverageType are set; for example, State "oh" with Medicare
        /// gives "OH_Medicare". ToUpper uses the current culture.
        /// </summary>
        public string StateAndCoverageType => string.IsNullOrEmpty(State) || CoverageType == null
            ? null
            : $"{State.ToUpper()}_{CoverageType}";

        public string Description { get; set; }
        public bool IsTierOne { get; set; }
        public DateTime? TermDate { get; set; }

        /// <summary>
        /// True for past dates and for any TermDate up to midnight 90 days after today (local
        /// time). A TermDate 90 days out but later than midnight gives false.
        /// </summary>
        public bool ShowTermDateText => TermDate == null
            ? false
            : TermDate <= DateTime.Today.AddDays(90);
    }
}
