/*
 * Declares the account operations the app calls: sign-in, password reset, email and password
 * changes, and recovery phone setup. Each returns its result inside an Errorable.
 */
using System.Threading.Tasks;
using GALNONIX.Api.Identity.Contracts;
using GALNONIX.Mobile.Shared.Models;
using GALNONIX.Mobile.Shared.Services;

namespace GALNONIX.Mobile.TorbeMex.Services
{
    public interface IAuthenticationService
    {
        Task<Errorable<LoginResultModel>> LoginAsync(string email, string password);

        Task<Errorable<EmptyResponse>> RequestPasswordResetAsync(string email, PasswordResetMethod passwordResetMethod);

        Task<Errorable<EmptyResponse>> PasswordResetAsync(string code, string password, string confirmPassword);

        Task<Errorable<EmptyResponse>> ChangeEmailAsync(string password, string currentEmail, string newEmail, string confirmEmail);

        Task<Errorable<EmptyResponse>> ChangePasswordAsync(string email, string oldPassword, string newPassword, string confirmPassword);

        Task<Errorable<EmptyResponse>> AddRecoveryPhoneAsync(MobileAddRecoveryPhoneRequest request);

        /// <summary>
        /// Confirming returns RecoveryPhoneInfo, while adding returns only an EmptyResponse.
        /// </summary>
        Task<Errorable<RecoveryPhoneInfo>> ConfirmRecoveryPhoneAsync(MobileConfirmRecoveryPhoneRequest request);

        /// <summary>
        /// Only this member takes an access token; the others pass credentials, codes or request
        /// objects.
        /// </summary>
        Task<Errorable<RecoveryPhoneInfo>> GetRecoveryPhoneAsync(string accessToken);
    }
}
