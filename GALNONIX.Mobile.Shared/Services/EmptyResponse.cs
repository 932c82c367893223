/*
 * A type with no members, used as T where a call's result carries no data, as in
 * MockHelpers.MockEmptyResponse.
 */
namespace GALNONIX.Mobile.Shared.Services
{
    public class EmptyResponse
    {
    }
}
