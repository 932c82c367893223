/*
 * Two-value gender enum; Male is zero, so it is the default for a non-nullable field.
 */
namespace GALNONIX.Api.Providers.Contracts
{
    public enum Gender
    {
        Male,
        Female
    }
}
