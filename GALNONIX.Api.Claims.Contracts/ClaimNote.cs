/*
 * One claim note: its text, initials, sequence number and entry time.
 */
using System;

namespace GALNONIX.Api.Claims.Contracts
{
    public class ClaimNote
    {
        public string Text { get; set; }

        public string Initials { get; set; }

        public int SequenceNumber { get; set; }

        public DateTime Entered { get; set; }
    }
}
