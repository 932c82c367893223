/*
 * Backs the account settings screen. The constructor sets the nav bar's back icon and title, and
 * each command pushes one settings page or the about page onto the navigation stack.
 */
using GALNONIX.Mobile.TorbeMex.Views.Login;
using System.Windows.Input;

using Xamarin.Forms;

using GALNONIX.Mobile.TorbeMex.Views.About;
using GALNONIX.Mobile.TorbeMex.Views.AccountSettings;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.AccountSettings
{
	public class AccountSettingsPageViewModel : BaseNavBarViewModel
	{
		public AccountSettingsPageViewModel()
		{
			ShowBackIcon = true;
			HeaderText = "Account Settings";
		}

		/// <summary>
		/// Each getter builds a new Command every time it is read. The object parameter is ignored,
		/// and PushAsync is started without being awaited, unlike the biometric command.
		/// </summary>
		public virtual ICommand OnChangeEmailClicked => new Command<object>(s => Navigation.PushAsync(new ChangeEmailPage()));
		public virtual ICommand OnChangePasswordClicked => new Command<object>(s => Navigation.PushAsync(new ChangePasswordPage()));
		public virtual ICommand OnChangeRecoveryPhoneClicked => new Command<object>(s => Navigation.PushAsync(new AddRecoveryPhonePage()));
		public virtual ICommand OnChangeAppNotificationsClicked => new Command<object>(s => Navigation.PushAsync(new NotificationSettingsPage()));
		public virtual ICommand OnSetupBiometricLoginClicked => new Command(async () => await Navigation.PushAsync(new BiometricRegistrationPage()));
		public virtual ICommand OnAboutClicked => new Command<object>(s => Navigation.PushAsync(new AboutPage()));

	}
}
