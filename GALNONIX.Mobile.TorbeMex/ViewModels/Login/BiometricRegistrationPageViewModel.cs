/*
 * Presents the biometric-login opt-in screen and stores the user's choice in the device cache.
 * Each of the three commands sets UseBiometrics and the next reminder time, flushes the cache, and
 * then replaces the main page with RedirectPage. The choice is therefore saved before navigation
 * happens, and this page leaves nothing on the back stack.
 */
using System;
using System.Windows.Input;
using GALNONIX.Mobile.TorbeMex.Views;
using GALNONIX.Mobile.Shared.Helpers;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.Login
{
    public class BiometricRegistrationPageViewModel : BaseNavBarViewModel
    {
        private const string disclaimerText = "*By enabling biometric authentication for this service, you are responsible for the care and control of your device and must take reasonable steps to safeguard and protect your device from access by any individuals other than yourself.\u00A0\u00A0Contoso Medical is not responsible for unauthorized access to your data should you share your device with individuals other than yourself. You acknowledge that this service will use the\u00A0biometric data\u00A0stored in your device and you are obligated to ensure that only your own\u00A0biometric data\u00A0are stored on your device and all other\u00A0biometric data\u00A0are deleted before you enable this feature. Contoso Medical does not collect, capture, or store your biometric data.";

        private string disclaimer;
        public string Disclaimer
        {
            get { return disclaimer; }
            set { SetProperty(ref disclaimer, value); }
        }

        readonly UnsecurePersistentCache persistentBlobCache = DependencyService.Get<UnsecurePersistentCache>();

        public BiometricRegistrationPageViewModel()
        {
            ShowHeader = false;
            ShowFooter = false;
            HeaderText = "Activate Biometric Login";
            // When IsSytato is true, every occurrence of the one organization name in the
            // disclaimer is replaced by another name; otherwise the text is shown unchanged.
            Disclaimer = IsSytato ? disclaimerText.Replace("Contoso Medical", "Fabrikam Benefits") : disclaimerText;
        }

        public ICommand OnEnableClicked => new Command(() =>
        {
            persistentBlobCache.NextShowBiometricsRegistrationDateTime = null;
            persistentBlobCache.UseBiometrics = true;
            persistentBlobCache.Flush();
            GoToNextPage();
        });

        public ICommand OnLaterClicked => new Command(() =>
        {
            // Later keeps biometrics off and stores a reminder time one hour after the current
            // local time.
            persistentBlobCache.NextShowBiometricsRegistrationDateTime = DateTime.Now.AddHours(1);
            persistentBlobCache.UseBiometrics = false;
            persistentBlobCache.Flush();
            GoToNextPage();
        });

        public ICommand OnNeverClicked => new Command(() =>
        {
            // Never differs from Enable only in leaving UseBiometrics false; both clear the stored
            // reminder time.
            persistentBlobCache.NextShowBiometricsRegistrationDateTime = null;
            persistentBlobCache.UseBiometrics = false;
            persistentBlobCache.Flush();
            GoToNextPage();
        });

        private void GoToNextPage()
        {
            // Assigning MainPage instead of pushing a page discards the navigation stack, so back
            // navigation cannot return here.
            Application.Current.MainPage = new RedirectPage();
        }
    }
}
