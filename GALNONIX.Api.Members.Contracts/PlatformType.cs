/*
 * Mobile platforms; Ios is an alias for iOS, value 1.
 */
namespace GALNONIX.Api.Members.Contracts
{
    public enum PlatformType
    {
        Android = 0,
        iOS = 1,
        Ios = iOS
    }
}
