/*
 * Declares two drug lookups, a name search and a detail search, each taking an access token and
 * its own request type.
 */
using System.Threading.Tasks;
using GALNONIX.Api.Drugs.Contracts;
using GALNONIX.Mobile.Shared.Models;

namespace GALNONIX.Mobile.TorbeMex.Services
{
    public interface IDrugService
    {
        Task<Errorable<DrugNameSearchResponse>> Search(string accessToken, DrugNameSearchRequest request);
        Task<Errorable<DrugDetailSearchResponse>> GetDetail(string accessToken, DrugDetailSearchRequest request);
    }
}
