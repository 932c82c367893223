/*
 * Runs the Mock environment, created with no server address: the intro comes first, then the login
 * page checks the email's format.
 */
using GALNONIX.Mobile.Shared;
using Xunit;

namespace TorbeMex.Tests
{
    public class StartUpTests
    {
        [Fact]
        public void MockStartsOnTheIntroThenTheLoginPageChecksTheEmail()
        {
            var phone = new PhoneScreen(EnvironmentType.Mock);
            Assert.Contains("Skip", phone.Text);

            phone.Do("tap", "Skip");
            Assert.Contains("Log In", phone.Text);

            // The address has no "@", so the page shows the format message.
            phone.Do("type", "Email", "someone-at-example");
            phone.Do("type", "Password", "Secret123");
            phone.Do("tap", "Log In");
            Assert.Contains("Please enter a valid email address.", phone.Text);
        }
    }
}
