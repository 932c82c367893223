/*
 * Declares a single call that fetches a member's card image Assets using an access token and
 * member number.
 */
using System.Threading.Tasks;
using GALNONIX.Api.Members.Contracts;
using GALNONIX.Mobile.Shared.Models;

namespace GALNONIX.Mobile.TorbeMex.Services
{
    public interface ICardService
    {
        Task<Errorable<Assets>> GetCardImagesAsync(string accessToken, string memberNumber);
    }
}
