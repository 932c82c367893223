/*
 * A specialty name with three flags: tier-one availability, ShowDefault and ShowInDirectory, all
 * false by default.
 */
namespace GALNONIX.Api.Providers.Contracts
{
    public class Specialty
    {
        public string Name { get; set; }
        public bool IsAvailableInTierOne { get; set; }
        public bool ShowDefault { get; set; }
        public bool ShowInDirectory { get; set; }
    }
}
