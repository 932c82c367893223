/*
 * Summarizes one member: identifiers, name, plan, group, coverage dates, Pcp details and feature
 * flags.
 */
using System;
using System.Collections.Generic;

namespace GALNONIX.Api.Members.Contracts
{
    public class MobileMember
    {
        public string Number { get; set; }
        public string SubscriberNumber { get; set; }
        public string PersonNumber { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Subgroup { get; set; }
        /// <summary>
        /// Directory, Plan, Group and Pcp start as empty objects, so their fields can be read
        /// without null checks unless a caller assigns null.
        /// </summary>
        public Item Directory { get; set; } = new Item();
        public string Entity { get; set; }
        public PlanItem Plan { get; set; } = new PlanItem();
        public Item Group { get; set; } = new Item();
        public List<string> EligiblityCodes { get; set; } = new List<string>();
        public DateTime Start { get; set; }
        /// <summary>
        /// A null End means coverage has no end date set.
        /// </summary>
        public DateTime? End { get; set; }
        public bool IsOutOfArea { get; set; }
        public bool HasOnlineBillPay { get; set; }
        public Pcp Pcp { get; set; } = new Pcp();
        public bool HasMdLive { get; set; }
        public string Logo { get; set; }
        public bool HasNonPayment { get; set; }
    }
}
