/*
 * Wraps drug-detail search results together with a record count, which is set on its own and need
 * not equal the list length.
 */
using System.Collections.Generic;
using System.Linq;

namespace GALNONIX.Api.Drugs.Contracts
{
    public class DrugDetailSearchResponse
    {
        /// <summary>
        /// Starts with an empty list, so Drugs is non-null by default.
        /// </summary>
        public DrugDetailSearchResponse() { Drugs = new List<Drug>(); }

        public DrugDetailSearchResponse(IEnumerable<Drug> results, int count) : this()
        {
            // ToList copies the results into a new list.
            Drugs = results.ToList();
            NumberOfRecords = count;
        }

        public List<Drug> Drugs { get; set; }

        public int NumberOfRecords { get; set; }
    }
}
