/*
 * Holds one entity's view of a group: subgroups, plan, directory, benefit year dates, size and
 * flags. Plan and Directory start as empty objects, so callers can read their fields without null
 * checks unless they assign null.
 */
using System;
using System.Collections.Generic;
using GALNONIX.Api.Providers.Contracts;

namespace GALNONIX.Api.Members.Contracts
{
    public class GroupInformation
    {
        public const int MaxEmployeesForSmallGroup = 50;
        
        public string Entity { get; set; }
        /// <summary>
        /// Subgroups are matched by Id through KeyedEqualityComparer with ordinal ignore-case
        /// Equals; the setter is private, so outside code adds to this set rather than replacing
        /// it.
        /// </summary>
        public HashSet<Subgroup> Subgroups { get; private set; } = new HashSet<Subgroup>(new KeyedEqualityComparer<Subgroup, string>(s => s.Id, StringComparer.OrdinalIgnoreCase));
        public PlanSummary Plan { get; set; } = new PlanSummary();
        public Directory Directory { get; set; } = new Directory();
        public DateTime? CurrentBenefitYearStart { get; set; }
        public DateTime? CurrentBenefitYearEnd { get; set; }
        public DateTime EffectiveDate { get; set; }
        public DateTime? TermDate { get; set; }
        public int NumberEmployees { get; set; }
        public bool IsIndividualPlan { get; set; }
        public bool IsActive { get; set; }
        public bool IsSelfFundedGroup { get; set; }
        public bool HasSbc { get; set; }
        public bool HasDoc { get; set; }
        public string WellnessUrl { get; set; }

        /// <summary>
        /// if number of employees is 50 or less and is not a self funded group,
        /// then return that the group is a small group. 
        /// </summary>
        public bool IsSmallGroup => NumberEmployees <= MaxEmployeesForSmallGroup && !IsSelfFundedGroup;

        /// <summary>
        /// Only a date strictly after today counts as future, so a group effective today is not
        /// future.
        /// </summary>
        public bool IsFuture => EffectiveDate > DateTime.Today;
        /// <summary>
        /// An empty or whitespace-only WellnessUrl counts as having no wellness.
        /// </summary>
        public bool HasWellness => !string.IsNullOrWhiteSpace(WellnessUrl);
    }
}
