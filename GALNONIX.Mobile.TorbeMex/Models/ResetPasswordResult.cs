/*
 * Result type for a password reset; it carries no data.
 */
namespace GALNONIX.Mobile.TorbeMex.Models
{
    public class ResetPasswordResultModel
    {
    }
}
