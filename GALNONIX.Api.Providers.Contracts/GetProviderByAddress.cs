/*
 * Request for one provider by a positive Id, with optional group, plan type and entity codes
 * capped in length, plus coordinates.
 */
using System.ComponentModel.DataAnnotations;

namespace GALNONIX.Api.Providers.Contracts
{
    public class GetProviderByAddressRequest
    {
        public GetProviderByAddressRequest()
        {
        }

        public GetProviderByAddressRequest(int id, string group, string planType, string entity,
            Coordinates coords)
        {
            Id = id;
            Group = group;
            PlanType = planType;
            Entity = entity;
            Coords = coords;
        }

        /// <summary>
        /// Range(1, int.MaxValue) rejects zero and negatives, so the default Id of 0 fails
        /// validation.
        /// </summary>
        [Required]
        [Range(1, int.MaxValue)]
        public int Id { get; set; }

        [StringLength(8)]
        public string Group { get; set; }

        [StringLength(1)]
        public string PlanType { get; set; }

        [StringLength(3)]
        public string Entity { get; set; }
        
        /// <summary>
        /// Coords defaults to a new instance, but the full constructor overwrites it with the
        /// passed value, which may be null.
        /// </summary>
        public Coordinates Coords { get; set; } = new Coordinates();
    }
}
