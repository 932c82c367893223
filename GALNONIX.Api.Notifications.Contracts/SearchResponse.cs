/*
 * Pairs a record count with a list of notifications.
 */
using System.Collections.Generic;

namespace GALNONIX.Api.Notifications.Contracts
{
    public class SearchResponse
    {
        public int RecordCount { get; set; }

        /// <summary>
        /// Starts as an empty list, so it is non-null unless reassigned.
        /// </summary>
        public List<Notification> Notifications { get; set; } = new List<Notification>();
    }
}
