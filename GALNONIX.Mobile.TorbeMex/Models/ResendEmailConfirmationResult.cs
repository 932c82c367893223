/*
 * Result of resending an email confirmation, holding only whether it succeeded.
 */
namespace GALNONIX.Mobile.TorbeMex.Models
{
    public class ResendEmailConfirmationResultModel
    {
        public bool IsSuccessful { get; set; }
    }
}
