/*
 * Describes a group with its dates and per-entity GroupInformation details, which start as an
 * empty list.
 */
using System;
using System.Collections.Generic;

namespace GALNONIX.Api.Members.Contracts
{
    public class Group
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string NewGroupId { get; set; }
        public bool IsPublic { get; set; }
        public DateTime? EffectiveDate { get; set; }
        public DateTime? TerminationDate { get; set; }

        public List<GroupInformation> Details { get; set; } = new List<GroupInformation>();
        
        /// <summary>
        /// A null TerminationDate means open-ended; a group ending today is still active, and one
        /// that ended yesterday is not.
        /// </summary>
        public bool IsActive => TerminationDate == null || TerminationDate >= DateTime.Today;
    }
}
