/*
 * Result of verifying a password reset PIN, carrying a Key string.
 */
namespace GALNONIX.Mobile.TorbeMex.Models
{
    public class VerifyPasswordResetPinResultModel
    {
        public string Key { get; set; }
    }
}
