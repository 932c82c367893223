/*
 * Declares member sign-up from a RegisterMemberRequest, plus resending the confirmation, which
 * takes an access token and a brand string.
 */
using System.Threading.Tasks;
using GALNONIX.Api.Identity.Contracts;
using GALNONIX.Mobile.Shared.Models;
using GALNONIX.Mobile.Shared.Services;

namespace GALNONIX.Mobile.TorbeMex.Services
{
    public interface IRegistrationService
    {
        Task<Errorable<RegistrationResult>> RegisterMemberAsync(RegisterMemberRequest request);

        Task<Errorable<EmptyResponse>> ResendConfirmationAsync(string accessToken, string brand);
    }
}
