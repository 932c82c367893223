/*
 * Declares claim lookups: a criteria search, one claim's detail by member number and integer claim
 * id, and GetEob, which returns a DownloadFileResult.
 */
using System.Threading.Tasks;
using GALNONIX.Api.Claims.Contracts;
using GALNONIX.Mobile.Shared.Models;

namespace GALNONIX.Mobile.TorbeMex.Services
{
    public interface IClaimService
    {
        Task<Errorable<ClaimResponse>> Search(string accessToken, ClaimSearchRequest criteria);

        Task<Errorable<ClaimHeader>> Detail(string accessToken, string memberNumber, int claimId);

        Task<Errorable<DownloadFileResult>> GetEob(string accessToken, EobRequest request);
    }
}
