/*
 * Shows alerts and action sheets on the current Application's main page.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace GALNONIX.Mobile.Shared.Services
{
    public class MessageBoxService : IMessageBoxService
    {
        static Page CurrentMainPage => Application.Current.MainPage;

        /// <summary>
        /// async void returns to the caller as soon as the alert is shown; onClosed runs only after
        /// the user dismisses it, and the caller cannot observe an exception from here.
        /// </summary>
        public async void ShowAlert(string title, string message, System.Action onClosed = null)
        {
            await CurrentMainPage.DisplayAlert(title, message, "Cancel");
            onClosed?.Invoke();
        }

        public async Task<string> ShowActionSheet(string title, string cancel, string destruction = null, string[] buttons = null)
        {
            // Resolves to the text of the chosen button; a null button list is sent as an empty
            // one.
            return await CurrentMainPage.DisplayActionSheet(title, cancel, destruction, buttons ?? new string[] {});
        }
    }
}
