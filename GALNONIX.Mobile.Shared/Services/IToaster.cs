/*
 * Shows toast messages with a long or short display duration.
 */
namespace GALNONIX.Mobile.Shared.Services
{
	public interface IToaster
	{
		void LongToast(string message);
		void ShortToast(string message);
	}
}
