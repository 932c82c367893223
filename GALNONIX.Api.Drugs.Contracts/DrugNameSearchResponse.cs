/*
 * Pairs a list of drug names with a record count for name-search results.
 */
using System.Collections.Generic;

namespace GALNONIX.Api.Drugs.Contracts
{
    public class DrugNameSearchResponse
    {
        /// <summary>
        /// Leaves Drugs null.
        /// </summary>
        public DrugNameSearchResponse() { }

        public DrugNameSearchResponse(List<Name> names, int count)
        {
            // Stores the caller's list itself, not a copy.
            Drugs = names;
            NumberOfRecords = count;
        }

        public List<Name> Drugs { get; set; }

        public int NumberOfRecords { get; set; }
    }
}
