/*
 * Provider search request checked in two layers. Data annotations require the plan codes and cap
 * the text fields. Validate then adds a location rule: usable coordinates or at least one address
 * part. Clone gives a shallow copy whose fields can be changed without altering the original.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace GALNONIX.Api.Providers.Contracts
{
    public class SearchRequest : IValidatableObject
    {
        public SearchRequest() {}

        public SearchRequest(string directory, string group, string planType, string entity)
        {
            Directory = directory;
            Group = group;
            PlanType = planType;
            Entity = entity;
        }

        [Required]
        [MaxLength(5)] 
        public string Directory { get; set; }

        [Required]
        [MaxLength(8)]
        public string Group { get; set; }

        [Required]
        [StringLength(1)]
        public string PlanType { get; set; }

        [Required]
        [StringLength(3)]
        public string Entity { get; set; }
        
        public Coordinates Coords { get; set; }

        [MaxLength(64)]
        public string City { get; set; }
        
        /// <summary>
        /// State and Zip only cap length here, unlike GetCoordinatesRequest, so shorter or
        /// non-digit values pass.
        /// </summary>
        [StringLength(2)]
        public string State { get; set; }

        [StringLength(5)]
        public string Zip { get; set; }

        public ProviderType ProviderType { get; set; }

        [MaxLength(200)]
        public string Specialty { get; set; }

        public bool TierOneOnly { get; set; }
        
        public bool IsAcceptingNewPatients { get; set; }

        [MaxLength(128)]
        public string Name { get; set; }

        /// <summary>
        /// Range rejects a negative Skip; zero is allowed and is the default.
        /// </summary>
        [Range(0, int.MaxValue)]
        public int Skip { get; set; }

        /// <summary>
        /// Yields at most one error, and only when there is neither usable coordinates nor any
        /// non-blank City, State or Zip.
        /// </summary>
        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            // Coords that are null or report IsZero count as absent, so the address fields decide.
            if (this.Coords == null || this.Coords.IsZero)
            {
                // Any single non-blank field is enough. For example, with Coords null, City "" and
                // Zip "12345", hasAddress is true and no error is produced, even without a State.
                bool hasAddress = !string.IsNullOrWhiteSpace(City) ||
                    !string.IsNullOrWhiteSpace(State) ||
                    !string.IsNullOrWhiteSpace(Zip);

                if (!hasAddress)
                {
                    yield return new ValidationResult("Coords, a City and State, or a Zip must be provided.");
                }
            }
        }

        /// <summary>
        /// Shallow copy via MemberwiseClone: each field value is copied as is, and no referenced
        /// object is duplicated.
        /// </summary>
        public SearchRequest Clone()
        {
            return (SearchRequest)this.MemberwiseClone();
        }
    }
}
