/*
 * Fetches ID card images for a member number using an access token, wrapped in Errorable.
 */
using System.Threading.Tasks;
using GALNONIX.Api.Members.Contracts;
using GALNONIX.Mobile.Shared.Models;

namespace GALNONIX.Mobile.Shared.Services
{
	public interface IIdCardService
	{
		Task<Errorable<Assets>> GetCardImagesAsync(string accessToken, string memberNumber);
	}
}
