/*
 * One selectable provider type with its display name, tier-one availability and the specialties
 * under it; Specialties starts as an empty list.
 */
using System.Collections.Generic;

namespace GALNONIX.Api.Providers.Contracts
{
    public class ProviderTypeOption
    {
        public ProviderType Type { get; set; }
        public string Name { get; set; }
        public bool IsAvailableInTierOne { get; set; }
        public List<Specialty> Specialties { get; set; } = new List<Specialty>();
    }
}
