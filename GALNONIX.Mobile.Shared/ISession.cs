/*
 * Current user's session state (user id, access token and email), which Clear resets.
 */
namespace GALNONIX.Mobile.Shared
{
	public interface ISession
	{
		int? ActiveUserId { get; set; }
		string AccessToken { get; set; }
		string CurrentEmail { get; set; }

		void Clear();
		string ToString();
	}
}
