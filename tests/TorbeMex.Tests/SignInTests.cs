/*
 * Drives the phone app in the Dev environment through PhoneScreen, tapping and typing by the
 * labels in the screen text, against the ApiServer stub. All tests in the class share one
 * ApiServer fixture. Tests that change account state or stop the server start their own instance
 * and pass it to LogIn. Assertions read the rendered screen text, and the biometrics test also
 * counts token requests in the server's output.
 */
using System.Text.RegularExpressions;
using GALNONIX.Mobile.Shared;
using TorbeMex.Phone;
using Xunit;

namespace TorbeMex.Tests
{
    // The sign-in and start-up jobs, run from the phone in Dev against stubs/Api.
    public class SignInTests : IClassFixture<ApiServer>
    {
        /// <summary>
        /// The shared class fixture, whose account data persists across the tests in this class.
        /// </summary>
        readonly ApiServer api;

        public SignInTests(ApiServer api)
        {
            this.api = api;
        }

        /// <summary>
        /// Uses the default password unless one is given, and the shared server when none is
        /// passed.
        /// </summary>
        PhoneScreen LogIn(string email, string password = "Passw0rd!", ApiServer server = null) => PhoneScreen.LogIn((server ?? api).Uri, email, password);

        [Fact]
        public void LogInReachesTheHomePageAndLogOutStartsClean()
        {
            var phone = LogIn("matthew.williams@example.com");
            Assert.Contains("Activate Biometric Login", phone.Text);
            phone.Do("tap", "[ Later ]");
            Assert.Contains("Push Notifications", phone.Text);
            phone.Do("tap", "[ Skip ]");

            Assert.Contains("Hi, Matthew", phone.Text);
            Assert.Contains("Champaign Family Clinic", phone.Text);
            Assert.Contains("(Notifications)", phone.Text);
            Assert.Contains("(Messages)", phone.Text);

            phone.Do("tap", "(More)");
            phone.Do("tap", "(Log Out)");
            phone.Do("tap", "[ Yes, continue logging out ]");
            Assert.Contains("== Log In ==", phone.Text);
            Assert.Contains("Entry \"\" (Password)", phone.Text);
            // Biometrics were declined with Later, so no biometric login is offered after logging
            // out.
            Assert.DoesNotContain("Log in with Biometrics", phone.Text);
        }

        [Fact]
        public void LogInRefusesEmptyFieldsAndAWrongPassword()
        {
            // Built directly rather than through LogIn, so that Log In can be pressed with both
            // fields empty.
            var phone = new PhoneScreen(EnvironmentType.Dev, api.Uri);
            phone.Do("tap", "(Skip)");
            phone.Do("tap", "(Log In)");
            Assert.Contains("Email is required.", phone.Text);
            Assert.Contains("Password is required.", phone.Text);

            phone = LogIn("matthew.williams@example.com", "Wrong-pass1");
            Assert.Contains("The email or password you entered is incorrect.", phone.Text);
            Assert.Contains("== Log In ==", phone.Text);
        }

        [Fact]
        public void BiometricLoginFollowsTheScan()
        {
            var phone = LogIn("matthew.williams@example.com");
            phone.Do("tap", "[ Yes* ]");
            phone.Do("tap", "[ Skip ]");
            phone.Do("tap", "(More)");
            phone.Do("tap", "(Log Out)");
            phone.Do("tap", "[ Yes, continue logging out ]");

            phone.Do("tap", "[ Log in with Biometrics ]");
            Assert.Contains("Confirm your biometrics to continue", phone.Text);
            phone.Do("finger fail");
            Assert.Contains("[ Log in with Biometrics ]", phone.Text);

            phone.Do("tap", "[ Log in with Biometrics ]");
            // Counted after the second tap and before the passing scan, so any login from the
            // failed attempt is already included.
            var logins = Regex.Matches(api.Output, "POST /Identity/connect/token").Count;
            phone.Do("finger pass");
            Assert.Contains("Hi, Matthew", phone.Text);
            // the scan page of the failed scan is gone: only the open one logs in
            Assert.Equal(logins + 1, Regex.Matches(api.Output, "POST /Identity/connect/token").Count);
        }

        [Fact]
        public void ABiometricLoginWithAPasswordChangedSinceFallsBackToTheLoginPage()
        {
            // A private server, so the password change does not reach the account that other tests
            // log into with the default password.
            using var ownApi = new ApiServer();
            var phone = LogIn("matthew.williams@example.com", server: ownApi);
            phone.Do("tap", "[ Yes* ]");
            phone.Do("tap", "[ Skip ]");
            AccountSettingsTests.ChangePassword(AccountSettingsTests.OpenAccountSettings(phone), "Passw0rd!", "NewPass1!");
            phone.Do("tap", "(More)");
            phone.Do("tap", "(Log Out)");
            phone.Do("tap", "[ Yes, continue logging out ]");

            phone.Do("tap", "[ Log in with Biometrics ]");
            // The stored password is stale after the change, so the passing scan lands on the
            // login page instead of the home page.
            phone.Do("finger pass");
            Assert.Contains("== Log In ==", phone.Text);
            phone.Do("type", "(Password)", "NewPass1!");
            phone.Do("tap", "(Log In)");
            // Logging in with the new password offers biometric activation again.
            Assert.Contains("Activate Biometric Login", phone.Text);
        }

        [Theory]
        [InlineData("sarah.lopez@example.com", "You haven't verified your email address yet!")]
        [InlineData("david.kim@example.com", "Your password has expired.")]
        [InlineData("no.member@example.com", "No Members Found")]
        public void StartUpRoutesEachAccountToItsPage(string email, string shown)
        {
            // The stub's account data decides which start-up page each address reaches.
            var phone = LogIn(email);
            Assert.Contains(shown, phone.Text);
        }

        [Fact]
        public void ResendingTheConfirmationEmailMovesOn()
        {
            var phone = LogIn("sarah.lopez@example.com");
            phone.Do("tap", "[ Resend ]");
            // After the resend, start-up goes on to the biometric activation prompt.
            Assert.Contains("Activate Biometric Login", phone.Text);
        }

        [Fact]
        public void StartUpShowsTheErrorPageWhenUserInfoFails()
        {
            PhoneScreen phone;
            using (var ownApi = new ApiServer())
            {
                phone = LogIn("matthew.williams@example.com", server: ownApi);
            }
            phone.Do("tap", "[ Later ]");
            Assert.Contains("== Error ==", phone.Text);
            Assert.Contains("The service was unavailable; please check your internet connection", phone.Text);
        }

        [Fact]
        public void AnAppBelowTheLowestVersionIsToldToUpdate()
        {
            // The version is static and shared. The finally restores it even when an assertion
            // fails, so later tests do not start below the lowest version.
            PhoneAppInfo.Version = "0.9";
            try
            {
                var phone = new PhoneScreen(EnvironmentType.Dev, api.Uri);
                Assert.Contains("Your App is out of date", phone.Text);
                Assert.Contains("Version 0.9", phone.Text);
            }
            finally
            {
                PhoneAppInfo.Version = "1.0.0";
            }
        }
    }
}
