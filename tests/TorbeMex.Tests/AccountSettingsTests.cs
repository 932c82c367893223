/*
 * Drives the Account Settings screens through a PhoneScreen against the stub API, by tapping and
 * typing as a user would, and then checks the text the screen shows. Shared helpers open the
 * settings page, log out and back in, and fill the change-email and change-password forms. A test
 * must call OpenAccountSettings again whenever a flow has left that page. Tests that change the
 * login or the email start their own ApiServer, whose stub process lives only for that test, so
 * the class-wide server keeps the seeded credentials for the other tests. The stub's console
 * output stands in for mail and text messages, and WaitFor pulls confirmation links and codes from
 * it.
 */
using System.Net;
using System.Net.Http;
using GALNONIX.Mobile.Shared;
using Xunit;

namespace TorbeMex.Tests
{
    // The Account Settings jobs, from More > Account Settings, run from the phone in Dev against stubs/Api.
    public class AccountSettingsTests : IClassFixture<ApiServer>
    {
        /// <summary>
        /// The server xUnit shares across this class's tests. Only tests that leave the account
        /// unchanged can use it without affecting the others.
        /// </summary>
        readonly ApiServer api;

        public AccountSettingsTests(ApiServer api)
        {
            this.api = api;
        }

        /// <summary>
        /// Logs the given email in at Home on the given server and moves to Account Settings. The
        /// default is the seeded member whose original password the helpers below type.
        /// </summary>
        static PhoneScreen AccountSettings(ApiServer server, string email = "matthew.williams@example.com")
        {
            return OpenAccountSettings(PhoneScreen.Home(server.Uri, email));
        }

        /// <summary>
        /// Goes through the More tab, so it works from any screen that shows that tab. It returns
        /// the same phone so a call can be chained, as in OpenAccountSettings(phone).Do(...).
        /// </summary>
        internal static PhoneScreen OpenAccountSettings(PhoneScreen phone)
        {
            phone.Do("tap", "(More)");
            phone.Do("tap", "(Account Settings)");
            return phone;
        }

        /// <summary>
        /// Logs out through the confirmation prompt, then submits both login fields. Callers assert
        /// on the screen that follows: Home on success, or the login page with an error.
        /// </summary>
        static void LogOutAndIn(PhoneScreen phone, string email, string password)
        {
            phone.Do("tap", "(More)");
            phone.Do("tap", "(Log Out)");
            phone.Do("tap", "[ Yes, continue logging out ]");
            phone.Do("type", "(Email)", email);
            phone.Do("type", "(Password)", password);
            phone.Do("tap", "(Log In)");
        }

        // after a change: Matthew's old login is refused, and the one with the new value typed into the entry is let in
        static void NextLoginNeeds(PhoneScreen phone, string entry, string value)
        {
            // The second login attempt retypes only the given entry. It relies on the other field
            // still holding what LogOutAndIn typed, so the retry differs from the refused login
            // only in the changed value.
            LogOutAndIn(phone, "matthew.williams@example.com", "Passw0rd!");
            Assert.Contains("The email or password you entered is incorrect.", phone.Text);
            phone.Do("type", entry, value);
            phone.Do("tap", "(Log In)");
        }

        /// <summary>
        /// Types the new address into both address fields, so this helper never produces a mismatch
        /// between them. The result depends on the server's answer to the submit.
        /// </summary>
        static void ChangeEmail(PhoneScreen phone, string password, string email)
        {
            phone.Do("tap", "(Change Email)");
            phone.Do("type", "(Enter your current password)", password);
            phone.Do("type", "(Enter your new email address)", email);
            phone.Do("type", "(Re-enter your new email address)", email);
            phone.Do("tap", "[ Change Email ]");
        }

        /// <summary>
        /// Internal so other test classes can reuse it. Like ChangeEmail, it leaves the phone on
        /// whatever screen the server's answer produces.
        /// </summary>
        internal static void ChangePassword(PhoneScreen phone, string current, string password)
        {
            phone.Do("tap", "(Change Password)");
            phone.Do("type", "(Enter your current password)", current);
            phone.Do("type", "(Enter your new password)", password);
            phone.Do("type", "(Re-enter your new password)", password);
            phone.Do("tap", "[ Update Password ]");
        }

        [Fact]
        public void ANewEmailIsTheOneTheNextLoginUsesOnceItsLinkIsOpened()
        {
            // Uses its own server because the email and password changes persist in the stub. The
            // shared server must keep the original login for the other tests.
            using var ownApi = new ApiServer();
            var phone = AccountSettings(ownApi);
            ChangeEmail(phone, "Passw0rd!", "matt.w@example.com");
            Assert.Contains("A confirmation request has been sent to your new email address.", phone.Text);

            // until the mail's link is opened, the current address is the login's
            ChangePassword(OpenAccountSettings(phone), "Passw0rd!", "NewPass1!");
            // The password change is accepted while the email change is still waiting for
            // confirmation.
            Assert.Contains("Your password has now been successfully changed.", phone.Text);
            // The old address together with the new password still logs in, which shows the
            // pending email has not yet replaced the login.
            LogOutAndIn(phone, "matthew.williams@example.com", "NewPass1!");
            Assert.Contains("Hi, Matthew", phone.Text);

            // The stub prints the mail instead of sending it. WaitFor polls the stub's console 50
            // times at 100 ms, about five seconds in all, and returns the link captured from the
            // newest matching line.
            var link = ownApi.WaitFor(@"email change confirmation link (\S+) sent to matt\.w@example\.com");
            using var browser = new HttpClient();
            // The first GET of the link completes the change. A second GET of the same link gets
            // 400, so each link works only once.
            Assert.Equal("Your email address is now matt.w@example.com.", browser.GetStringAsync(link).Result);
            Assert.Equal(HttpStatusCode.BadRequest, browser.GetAsync(link).Result.StatusCode);
            // Once the change is confirmed, the old address is refused even with the current
            // password.
            LogOutAndIn(phone, "matthew.williams@example.com", "NewPass1!");
            Assert.Contains("The email or password you entered is incorrect.", phone.Text);
            // Only the email is retyped; the password field still holds the new password from
            // LogOutAndIn. A successful login with the new address goes on to the
            // push-notification prompt.
            phone.Do("type", "(Email)", "matt.w@example.com");
            phone.Do("tap", "(Log In)");
            Assert.Contains("== Enable Push Notifications ==", phone.Text);
        }

        [Fact]
        public void ANewPasswordIsTheOneTheNextLoginUses()
        {
            // Uses its own server so the changed password does not leak into tests on the shared
            // server.
            using var ownApi = new ApiServer();
            var phone = AccountSettings(ownApi);
            ChangePassword(phone, "Passw0rd!", "NewPass1!");
            Assert.Contains("Your password has now been successfully changed.", phone.Text);

            // NextLoginNeeds first shows that the old password is refused, then retries with the
            // new one in the password field.
            NextLoginNeeds(phone, "(Password)", "NewPass1!");
            Assert.Contains("Hi, Matthew", phone.Text);
        }

        [Fact]
        public void EmailAndPasswordChangesShowWhatTheServerRefuses()
        {
            // The shared server is enough here because every change in this test is refused, which
            // leaves the account as it was.
            var phone = AccountSettings(api);
            ChangeEmail(phone, "Wrong-pass1", "matt.w@example.com");
            Assert.Contains("The password is incorrect.", phone.Text);
            // After a refusal the form stays open, so its fields are refilled in place instead of
            // being reopened through ChangeEmail. The address now typed belongs to another seeded
            // account, so the server refuses it as already registered.
            phone.Do("type", "(Enter your current password)", "Passw0rd!");
            phone.Do("type", "(Enter your new email address)", "sarah.lopez@example.com");
            phone.Do("type", "(Re-enter your new email address)", "sarah.lopez@example.com");
            phone.Do("tap", "[ Change Email ]");
            Assert.Contains("An account is already registered with this email address.", phone.Text);

            // Back returns to Account Settings, the screen where ChangePassword's first tap is
            // expected.
            phone.Do("back");
            ChangePassword(phone, "Wrong-pass1", "NewPass1!");
            Assert.Contains("The current password is incorrect.", phone.Text);
            // A refused password change leaves the user on the Change Password form.
            Assert.Contains("== Change Password ==", phone.Text);
        }

        [Fact]
        public void ARecoveryPhoneIsConfirmedWithTheTextedCode()
        {
            var phone = AccountSettings(api);
            phone.Do("tap", "(Change Recovery Phone)");
            // With no recovery phone on file the page reads Add. After confirmation the same menu
            // entry opens a page reading Change, which is checked at the end.
            Assert.Contains("Add Recovery Phone", phone.Text);
            phone.Do("type", "(Enter your current password)", "Passw0rd!");
            phone.Do("type", "(Enter your recovery phone number)", "217-555-0199");
            phone.Do("pick", "Picker Select wireless provider", "Verizon");
            phone.Do("tap", "[ Send Recovery Code ]");
            // Only the last four digits of the number are shown; the rest are masked.
            Assert.Contains("(XXX) XXX-0199", phone.Text);

            // A code containing letters gets a message without the confirm button being tapped.
            phone.Do("type", "(Example: 12345678)", "12ab");
            Assert.Contains("The recovery code has only numbers.", phone.Text);
            // An eight-digit code that is not the one sent is refused.
            phone.Do("type", "(Example: 12345678)", "11111111");
            phone.Do("tap", "[ Confirm Recovery Code ]");
            Assert.Contains("Invalid recovery code, please try again", phone.Text);
            // The stub logs the number without its dashes, and the pattern captures the
            // eight-digit code to type.
            phone.Do("type", "(Example: 12345678)", api.WaitFor(@"recovery code (\d{8}) sent to 2175550199"));
            phone.Do("tap", "[ Confirm Recovery Code ]");
            Assert.Contains("Your recovery phone is confirmed.", phone.Text);

            phone.Do("tap", "[ Continue ]");
            OpenAccountSettings(phone).Do("tap", "(Change Recovery Phone)");
            Assert.Contains("Change Recovery Phone", phone.Text);
        }

        [Fact]
        public void PushCategoriesAreReadBackOnTheNextVisitAndAfterANewLogin()
        {
            var phone = AccountSettings(api);
            phone.Do("tap", "(Notifications)");
            phone.Do("tap", "(Push Notifications)");
            // Before the change, no switch on the page reads on.
            Assert.DoesNotContain("Switch on", phone.Text);
            // After toggling and saving, the later checks expect the claim-updates category, in
            // row 5, to read on.
            phone.Do("toggle", "Switch off");
            phone.Do("tap", "[ Save ]");

            // Leaving and reopening the page makes it show the categories again, so the check
            // reads the saved setting rather than the screen that was just edited.
            phone.Do("back");
            phone.Do("tap", "(Push Notifications)");
            Assert.Contains("A claim is new or updated\n[5] Switch on", phone.Text);

            // The setting still reads on after logging out and in again.
            LogOutAndIn(phone, "matthew.williams@example.com", "Passw0rd!");
            OpenAccountSettings(phone).Do("tap", "(Notifications)");
            phone.Do("tap", "(Push Notifications)");
            Assert.Contains("A claim is new or updated\n[5] Switch on", phone.Text);

            phone.Do("back");
            // SMS settings are not edited in the app; this page only opens the online portal.
            phone.Do("tap", "(SMS Notifications)");
            phone.Do("tap", "[ Log In Online ]");
            Assert.Contains("Opened: https://www.memberportal.example/Account/Login", phone.Text);
        }

        [Fact]
        public void APushSettingsSaveTheServerMissesShowsTheErrorAndLetsTheUserTryAgain()
        {
            // Declared outside the using block so the phone outlives the server it was started
            // against.
            PhoneScreen phone;
            using (var ownApi = new ApiServer())
            {
                phone = AccountSettings(ownApi);
                phone.Do("tap", "(Notifications)");
                phone.Do("tap", "(Push Notifications)");
                phone.Do("toggle", "Switch off");
                phone.Do("tap", "[ Save ]");
            }
            // By now Dispose has killed the stub process, so this save cannot reach it.
            phone.Do("toggle", "Switch off");
            phone.Do("tap", "[ Save ]");
            // After the failed save, the page must not be left loading or disabled, so the user
            // can save again.
            Assert.DoesNotContain("(loading...)", phone.Text);
            Assert.DoesNotContain("(disabled)", phone.Text);
            Assert.Contains("The service was unavailable; please check your internet connection", phone.Text);
        }

        [Fact]
        public void BiometricLoginSetUpHereIsOfferedAtTheNextStart()
        {
            var phone = AccountSettings(api);
            phone.Do("tap", "(Set Up Biometric Login)");
            phone.Do("tap", "[ Yes* ]");
            Assert.Contains("Hi, Matthew", phone.Text);

            // A new PhoneScreen built on the first one's Storage acts as the app's next start on
            // the same device. The biometric offer can only come from what the setup step stored
            // there.
            var next = new PhoneScreen(EnvironmentType.Dev, api.Uri, phone.Storage);
            Assert.Contains("[ Log in with Biometrics ]", next.Text);
        }

        [Fact]
        public void AboutShowsTheVersionLinksAndTenLogoTapsOpenTheDiagnostics()
        {
            var phone = AccountSettings(api);
            phone.Do("tap", "(About)");
            // The About page shows the version text.
            Assert.Contains("1.0.0", phone.Text);
            phone.Do("tap", "(Report a compliance concern)");
            Assert.Contains("Opened: https://insurer.example/legal", phone.Text);
            phone.Do("tap", "(HealthCare.gov)");
            Assert.Contains("Opened: https://healthcare.gov", phone.Text);

            // Nine taps on the logo leave About showing; the tenth opens Diagnostics, so the count
            // must reach exactly ten.
            for (var i = 0; i < 9; i++)
                phone.Do("tap", "(Image ");
            Assert.Contains("== About ==", phone.Text);
            phone.Do("tap", "(Image ");
            Assert.Contains("== Diagnostics ==", phone.Text);

            phone.Do("tap", "[ View In Memory Cache ]");
            // The in-memory cache lists request paths, including the family request made while
            // Home loaded.
            Assert.Contains("/members/94012345678/Family", phone.Text);
            phone.Do("back");
            phone.Do("tap", "[ View Local Files ]");
            phone.Do("tap", "> cache");
            phone.Do("tap", "> UnsecurePersistentCache.txt");
            // The persistent cache file holds a login-email entry.
            Assert.Contains("\"LoginEmail\"", phone.Text);
            // Three steps back lead from the file view, through the folder and the file list, to
            // Diagnostics.
            phone.Do("back");
            phone.Do("back");
            phone.Do("back");
            phone.Do("tap", "[ HA Icon Tests ]");
            Assert.Contains("== GALNONIX Icon Tests ==", phone.Text);
            phone.Do("back");
            phone.Do("tap", "[ Animated Image Test ]");
            Assert.Contains("Animated Image Test.", phone.Text);
        }
    }
}
