/*
 * Input for a criteria lookup, identified by directory, group, subgroup, plan, plan type and
 * entity codes plus an out-of-area flag. Annotations require each code and cap its length.
 */
using System.ComponentModel.DataAnnotations;

namespace GALNONIX.Api.Providers.Contracts
{
    public class GetCriteriaParameters
    {
        public GetCriteriaParameters()
        {
        }

        public GetCriteriaParameters(string directory, string group, string subgroup, string plan, string planType,
            string entity, bool isOutOfArea)

        {
            Directory = directory;
            Group = group;
            Subgroup = subgroup;
            Plan = plan;
            PlanType = planType;
            Entity = entity;
            IsOutOfArea = isOutOfArea;
        }

        [Required]
        [StringLength(5)]
        public string Directory { get; set; }

        [Required]
        [StringLength(8)]
        public string Group { get; set; }

        /// <summary>
        /// Subgroup must be non-null but may be empty, while an empty string fails Required on the
        /// other codes.
        /// </summary>
        [Required(AllowEmptyStrings = true)]
        [StringLength(3)]
        public string Subgroup { get; set; }

        [Required]
        [StringLength(3)]
        public string Plan { get; set; }

        [Required]
        [StringLength(1)]
        public string PlanType { get; set; }

        [Required]
        [StringLength(3)]
        public string Entity { get; set; }

        /// <summary>
        /// Required on a non-nullable bool never fails, because an absent value is simply false.
        /// </summary>
        [Required]
        public bool IsOutOfArea { get; set; }

        /// <summary>
        /// The constructor does not set ProviderType, so it stays All (zero) unless assigned.
        /// </summary>
        public ProviderType ProviderType { get; set; }
    }
}
