/*
 * Wraps one flag telling whether a feature is available; it defaults to false.
 */
namespace GALNONIX.Api.Members.Contracts
{
    public class FeatureAvailability
    {
        public bool IsAvailable { get; set; }
    }
}
