/*
 * Carries one care gap record as plain strings plus an optional ServiceNeededByDate, which is null
 * when no deadline is given; no logic lives here.
 */
using System;

namespace GALNONIX.Api.Members.Contracts
{
    public class CareGap
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Title { get; set; }
        public string GapIdentified { get; set; }
        public DateTime? ServiceNeededByDate { get; set; }
        public string RecordType { get; set; }
        public string Details { get; set; }
        public string Url { get; set; }
        public string Phone { get; set; }
    }
}
