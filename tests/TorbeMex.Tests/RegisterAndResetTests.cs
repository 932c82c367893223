/*
 * Drives the pages before login: registration with its on-page checks and server refusals,
 * password reset by email or by a confirmed recovery phone, and the Help page. LoginPage starts
 * the app on the login page. FillIn and AcceptAndCreate complete a registration in the order the
 * page needs, and RequestReset with SetNewPassword carry a reset from request to new password.
 * Codes the server sends are taken from its output with WaitFor, whose pattern captures the eight
 * digits that get typed in. All tests share the class's ApiServer, so an account registered or a
 * password reset here stays changed for the rest of the class.
 */
using System;
using GALNONIX.Mobile.Shared;
using Xunit;

namespace TorbeMex.Tests
{
    // Registering an account, resetting a forgotten password and contacting us before login, from the phone.
    public class RegisterAndResetTests : IClassFixture<ApiServer>
    {
        // Ann Williams (94000000002) has no login; data.json's dates are moved to this year
        static readonly string AnnsBirthday = $"{1977 + DateTime.Today.Year - 2026}-08-07";

        readonly ApiServer api;

        public RegisterAndResetTests(ApiServer api)
        {
            this.api = api;
        }

        /// <summary>
        /// A fresh start in the chosen environment, past the intro, left on the login page.
        /// </summary>
        PhoneScreen LoginPage(EnvironmentType environment = EnvironmentType.Dev)
        {
            var phone = new PhoneScreen(environment, api.Uri);
            phone.Do("tap", "(Skip)");
            return phone;
        }

        /// <summary>
        /// Types both fields and taps Log In on the page currently shown.
        /// </summary>
        static void LogIn(PhoneScreen phone, string email, string password)
        {
            phone.Do("type", "(Email)", email);
            phone.Do("type", "(Password)", password);
            phone.Do("tap", "(Log In)");
        }

        /// <summary>
        /// Opens Register from the login page and fills every field; the birthday goes to the date
        /// picker, found by its "] Date " line, as yyyy-MM-dd.
        /// </summary>
        static PhoneScreen FillIn(PhoneScreen phone, string email, string memberNumber, string birthday)
        {
            phone.Do("tap", "[ Register your account ]");
            phone.Do("type", "(First Name)", "Ann");
            phone.Do("type", "(Last Name)", "Williams");
            phone.Do("type", "(Email Address)", email);
            phone.Do("type", "(Re-enter Email)", email);
            phone.Do("type", "(Password)", "Secret123");
            phone.Do("type", "(Re-enter Password)", "Secret123");
            phone.Do("type", "(Member Number)", memberNumber);
            phone.Do("pick", "] Date ", birthday);
            return phone;
        }

        /// <summary>
        /// The privacy policy is reviewed and accepted before Create Account, since the page
        /// otherwise refuses with its terms message.
        /// </summary>
        static void AcceptAndCreate(PhoneScreen phone)
        {
            phone.Do("tap", "[ Review and Accept Privacy Policy ]");
            phone.Do("tap", "[ Accept ]");
            phone.Do("tap", "[ Create Account ]");
        }

        [Fact]
        public void ARegisteredMemberLogsInWithTheNewAccount()
        {
            var phone = FillIn(LoginPage(), "ann.williams@example.com", "94000000002", AnnsBirthday);
            AcceptAndCreate(phone);
            // A new account has not verified its email, so logging in stops at the unverified
            // message.
            Assert.Contains("You're registered!", phone.Text);

            phone.Do("tap", "[ Log In ]");
            LogIn(phone, "ann.williams@example.com", "Secret123");
            Assert.Contains("You haven't verified your email address yet!", phone.Text);
        }

        [Fact]
        public void RegisterShowsThePageChecksBeforeSending()
        {
            var phone = LoginPage();
            phone.Do("tap", "[ Register your account ]");
            // Creating with nothing filled shows every field check at once, and the birthday
            // picker shows its placeholder until a date is picked.
            phone.Do("tap", "[ Create Account ]");
            Assert.Contains("First name is required.", phone.Text);
            Assert.Contains("Email is required.", phone.Text);
            Assert.Contains("Password is required.", phone.Text);
            Assert.Contains("Member number is required.", phone.Text);
            Assert.Contains("Birthday is invalid.", phone.Text);
            Assert.Contains("You must accept the terms and conditions to continue.", phone.Text);
            Assert.Contains("Select a date", phone.Text);
            phone.Do("pick", "] Date ", DateTime.Today.ToString("yyyy-MM-dd"));
            Assert.DoesNotContain("Select a date", phone.Text);

            phone.Do("type", "(Email Address)", "ann@example.com");
            phone.Do("type", "(Re-enter Email)", "anne@example.com");
            phone.Do("type", "(Password)", "secret12");
            // Mismatched emails, a password with no uppercase letter, and tomorrow as the birthday
            // each raise their own check.
            phone.Do("pick", "] Date ", DateTime.Today.AddDays(1).ToString("yyyy-MM-dd"));
            Assert.Contains("The emails do not match.", phone.Text);
            Assert.Contains("Password must have at least one uppercase, one lowercase, and one number or special character.", phone.Text);
            Assert.Contains("Birthday cannot be in the future.", phone.Text);

            // An unknown member number is refused as soon as it is typed, and the privacy policy
            // button stays hidden; Create Account shows the same refusal again.
            phone.Do("type", "(Member Number)", "94099999999");
            Assert.Contains("Member number does not match our records.", phone.Text);
            Assert.DoesNotContain("Review and Accept Privacy Policy", phone.Text);
            phone.Do("tap", "[ Create Account ]");
            Assert.Contains("Member number does not match our records.", phone.Text);
        }

        [Fact]
        public void RegisterRefusesAWrongBirthdayAndATakenEmail()
        {
            // An existing member number paired with another member's birthday fails the server's
            // birthday match; the next attempt uses an email that already has an account.
            var phone = FillIn(LoginPage(), "ann.w@example.com", "94000000003", AnnsBirthday);
            AcceptAndCreate(phone);
            Assert.Contains("The birthday does not match our records for this member number.", phone.Text);

            phone = FillIn(LoginPage(), "matthew.williams@example.com", "94000000002", AnnsBirthday);
            AcceptAndCreate(phone);
            Assert.Contains("An account is already registered with this email address.", phone.Text);
            // After the refusal the app stays on Register.
            Assert.Contains("== Register ==", phone.Text);
        }

        /// <summary>
        /// Starts on the login page, opens Forgot password, and asks for a code for the given email
        /// or phone, typed into the field whose placeholder is an example address.
        /// </summary>
        PhoneScreen RequestReset(string email)
        {
            var phone = LoginPage();
            phone.Do("tap", "[ Forgot password? ]");
            phone.Do("type", "(member@example.com)", email);
            phone.Do("tap", "[ Send Verification Code ]");
            return phone;
        }

        /// <summary>
        /// Types the code and the new password twice, then submits.
        /// </summary>
        static void SetNewPassword(PhoneScreen phone, string code, string password)
        {
            phone.Do("type", "(Verification Code)", code);
            phone.Do("type", "(Password)", password);
            phone.Do("type", "(Re-enter Password)", password);
            phone.Do("tap", "[ Set New Password ]");
        }

        [Fact]
        public void AResetCodeFromTheEmailSetsANewPassword()
        {
            var phone = RequestReset("sarah.lopez@example.com");
            // WaitFor reads the eight-digit code the server reports for this address; afterwards
            // the old password fails and the new one reaches the unverified message.
            SetNewPassword(phone, api.WaitFor(@"password reset code (\d{8}) sent to sarah\.lopez@example\.com"), "NewPass1!");
            Assert.Contains("You've successfully reset your password.", phone.Text);

            phone.Do("tap", "[ Reset Successful ]");
            LogIn(phone, "sarah.lopez@example.com", "Passw0rd!");
            Assert.Contains("The email or password you entered is incorrect.", phone.Text);
            phone.Do("type", "(Password)", "NewPass1!");
            phone.Do("tap", "(Log In)");
            Assert.Contains("You haven't verified your email address yet!", phone.Text);
        }

        [Fact]
        public void PasswordResetRefusesAnUnknownEmailAndABadCode()
        {
            var phone = RequestReset("nobody@example.com");
            Assert.Contains("No account is registered with this email address.", phone.Text);

            // Skip This Step goes on to the code page despite the failed request; a 4-digit code
            // is refused for its length, and an 8-digit code the server didn't send is refused by
            // the server.
            phone.Do("tap", "[ Skip This Step ]");
            SetNewPassword(phone, "1234", "NewPass1!");
            Assert.Contains("Verification code must be 8 digits long.", phone.Text);
            phone.Do("type", "(Verification Code)", "00000000");
            phone.Do("tap", "[ Set New Password ]");
            Assert.Contains("The verification code is not valid. Please request a new one.", phone.Text);
        }

        [Fact]
        public void AResetCodeIsTextedToAConfirmedRecoveryPhone()
        {
            var phone = PhoneScreen.Home(api.Uri, "robert.hayes@example.com");
            phone.Do("tap", "(More)");
            phone.Do("tap", "(Account Settings)");
            phone.Do("tap", "(Change Recovery Phone)");
            phone.Do("type", "(Enter your current password)", "Passw0rd!");
            // The recovery number is typed with dashes, and the server reports the code under the
            // digits only.
            phone.Do("type", "(Enter your recovery phone number)", "217-555-0142");
            phone.Do("pick", "Picker Select wireless provider", "Verizon");
            phone.Do("tap", "[ Send Recovery Code ]");
            phone.Do("type", "(Example: 12345678)", api.WaitFor(@"recovery code (\d{8}) sent to 2175550142"));
            phone.Do("tap", "[ Confirm Recovery Code ]");
            Assert.Contains("Your recovery phone is confirmed.", phone.Text);
            phone.Do("tap", "[ Continue ]");
            phone.Do("tap", "(More)");
            phone.Do("tap", "(Log Out)");
            phone.Do("tap", "[ Yes, continue logging out ]");

            // After logging out, the reset is requested by the recovery phone written in another
            // format, and the code still arrives for the same digits.
            phone.Do("tap", "[ Forgot password? ]");
            phone.Do("type", "(member@example.com)", "(217) 555-0142");
            phone.Do("tap", "[ Send Verification Code ]");
            SetNewPassword(phone, api.WaitFor(@"password reset code (\d{8}) sent to 2175550142"), "NewPass1!");
            Assert.Contains("You've successfully reset your password.", phone.Text);
        }

        [Fact]
        public void ContactUsBeforeLoginCallsOrMailsUsAndGoesBackToLogIn()
        {
            // Runs in the Mock environment; the pay-bill number here differs from the one Contact
            // Us shows after login.
            var phone = LoginPage(EnvironmentType.Mock);
            phone.Do("tap", "(Help)");
            phone.Do("tap", "[ Call Tech Support ]");
            Assert.Contains("Opened: tel:15550100199", phone.Text);
            phone.Do("tap", "[ Email Tech Support ]");
            Assert.Contains("Opened: mailto:customerservice@insurer.example", phone.Text);
            phone.Do("tap", "[ Call to Pay My Bill ]");
            Assert.Contains("Opened: tel:1-555-010-0100", phone.Text);

            // Log In leaves Help for the login page, recognized by its Forgot password button.
            phone.Do("tap", "[ Log In ]");
            Assert.Contains("[ Forgot password? ]", phone.Text);
        }
    }
}
