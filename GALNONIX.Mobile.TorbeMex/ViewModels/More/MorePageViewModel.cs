/*
 * Backs the More menu. It sets the header and inbox icon and exposes one command per menu entry,
 * each pushing the matching page onto the current navigation stack.
 */
using System.Windows.Input;
using GALNONIX.Mobile.TorbeMex.Views.AccountSettings;
using GALNONIX.Mobile.TorbeMex.Views.Contact;
using GALNONIX.Mobile.TorbeMex.Views.Login;
using GALNONIX.Mobile.TorbeMex.Views.Notifications;
using GALNONIX.Mobile.TorbeMex.Views.Plan;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.More
{
	public class MorePageViewModel : BaseNavBarViewModel
	{        
        public MorePageViewModel()
		{
            ShowInboxIcon = true;
            HeaderText = "More";
        }

        /// <summary>
        /// Each getter builds a new Command on every read. The commands are virtual, so a subclass
        /// can change where an entry leads.
        /// </summary>
        public virtual ICommand OnIdCardClicked => new Command(async () => await Navigation.PushAsync(new CardPage()));
        public virtual ICommand OnInboxClicked => new Command(async () => await Navigation.PushAsync(new InboxPage()));
		public virtual ICommand OnContactUsClicked => new Command(async () => await Navigation.PushAsync(new PostLoginContactPage()));
		public virtual ICommand OnAccountSettingsClicked => new Command(async () => await Navigation.PushAsync(new AccountSettingsPage()));
		public virtual ICommand OnLogoutClicked => new Command(async () => await Navigation.PushAsync(new LogoutPage()));
    }
}
