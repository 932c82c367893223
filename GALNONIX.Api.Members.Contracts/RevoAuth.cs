/*
 * Holds an authorization number together with error code and message strings.
 */
namespace GALNONIX.Api.Members.Contracts
{
    public class RevoAuth
    {
        public string AuthorizationNumber { get; set; }
        public string ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
    }
}
