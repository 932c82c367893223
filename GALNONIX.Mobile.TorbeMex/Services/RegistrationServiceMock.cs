/*
 * Stands in for the registration service without making network calls. Registration passes
 * MockHelpers an empty success result and an empty result that carries a user-friendly error, and
 * the helper picks which one to return. Resending confirmation returns the helper's empty
 * response.
 */
using System.Threading.Tasks;
using GALNONIX.Api.Identity.Contracts;
using GALNONIX.Mobile.Shared.Models;
using GALNONIX.Mobile.Shared.Services;

namespace GALNONIX.Mobile.TorbeMex.Services
{
    public class RegistrationServiceMock : IRegistrationService
    {
        public async Task<Errorable<RegistrationResult>> RegisterMemberAsync(RegisterMemberRequest request)
        {
            return await MockHelpers.MockTask(
                mockReturnValue: new Errorable<RegistrationResult>(
                    new RegistrationResult()),
                errorValue: new Errorable<RegistrationResult>(
                    new RegistrationResult())
                    {UserFriendlyError = "There was a mock service error. Please try again."});
        }

        public async Task<Errorable<EmptyResponse>> ResendConfirmationAsync(string accessToken, string brand)
        {
            return await MockHelpers.MockEmptyResponse();
        }
    }
}
