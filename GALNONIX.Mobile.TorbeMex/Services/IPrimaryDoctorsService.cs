/*
 * Declares one call returning a member's doctors as an ObservableCollection of Provider, keyed by
 * access token and member number.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using GALNONIX.Api.Providers.Contracts;
using GALNONIX.Mobile.Shared.Models;

namespace GALNONIX.Mobile.TorbeMex.Services
{
    public interface IPrimaryDoctorsService
    {
        Task<Errorable<ObservableCollection<Provider>>> GetMemberDoctorsAsync(string accessToken, string memberNumber);
    }
}
