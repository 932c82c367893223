/*
 * Dialog service: an alert with an optional close callback, and an action sheet whose result is a
 * string.
 */
using System;
using System.Threading.Tasks;

namespace GALNONIX.Mobile.Shared.Services
{
	public interface IMessageBoxService
	{
		void ShowAlert(string title, string message, Action onClosed = null);
		Task<string> ShowActionSheet(string title, string cancel, string destruction, string[] buttons = null);
	}
}
