/*
 * Error details carrying a message for display and an unauthorized flag.
 */
namespace GALNONIX.Mobile.Shared.Models
{
	public interface IError
	{
		string UserFriendlyError { get; set; }
		bool IsUnauthorizedError { get; set; }
	}
}
