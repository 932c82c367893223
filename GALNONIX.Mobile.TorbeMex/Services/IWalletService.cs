/*
 * Declares a wallet availability check that needs no token, and a fetch of the wallet ID card for
 * a given PlatformType.
 */
using System.Threading.Tasks;
using GALNONIX.Api.Members.Contracts;
using GALNONIX.Mobile.Shared.Models;

namespace GALNONIX.Mobile.TorbeMex.Services
{
    public interface IWalletService
    {
        Task<Errorable<bool>> CanSendToWalletAsync();
        Task<Errorable<WalletCardResponse>> GetWalletIdCard(string accessToken, string memberNumber, PlatformType platformType);
    }
}
