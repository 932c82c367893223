/*
 * Drives the logged-in Contact Us page and the pages it opens through PhoneScreen, each test
 * starting a fresh app on the class's shared ApiServer and checking the rendered screen text. Call
 * and email buttons are checked by the "Opened:" line the screen shows for the address the app
 * handed off.
 */
using Xunit;

namespace TorbeMex.Tests
{
    // Contact Us after login and the pages it opens: tech support, feedback, pay my bill; Dev against stubs/Api.
    public class ContactTests : IClassFixture<ApiServer>
    {
        readonly ApiServer api;

        public ContactTests(ApiServer api)
        {
            this.api = api;
        }

        /// <summary>
        /// Logs the given account in and opens Contact Us from the More tab; passing another email
        /// shows that account's plan contact details.
        /// </summary>
        PhoneScreen ContactUs(string email = "matthew.williams@example.com")
        {
            var phone = PhoneScreen.Home(api.Uri, email);
            phone.Do("tap", "(More)");
            phone.Do("tap", "(Contact Us)");
            return phone;
        }

        [Fact]
        public void ContactUsShowsThePlansCustomerServiceAndCallsOrMailsIt()
        {
            var phone = ContactUs();
            Assert.Contains("Monday - Friday, 7:00 AM - 7:00 PM Central", phone.Text);
            Assert.Contains("TTY: 711", phone.Text);
            Assert.Contains("PO Box 3100", phone.Text);
            // Tapping a call or email button leaves the page up, so the next tap and its check
            // work on the same screen.
            phone.Do("tap", "[ Call Customer Service ]");
            Assert.Contains("Opened: tel:1-800-555-0100", phone.Text);
            phone.Do("tap", "[ Email Customer Service ]");
            Assert.Contains("Opened: mailto:members@riverbend.example?subject=Help me with...", phone.Text);

            // The second account is on another plan, so its phone number and mailbox differ from
            // the first account's.
            phone = ContactUs("sarah.lopez@example.com");
            Assert.Contains("1-800-555-0300", phone.Text);
            Assert.Contains("members@lakeview.example", phone.Text);
        }

        [Fact]
        public void TechSupportIsCalledOrMailed()
        {
            var phone = ContactUs();
            // Tech Support has its own page, with call and email buttons that differ from customer
            // service's.
            phone.Do("tap", "(Tech Support)");
            phone.Do("tap", "(Call Tech Support)");
            Assert.Contains("Opened: tel:15550100199", phone.Text);
            phone.Do("tap", "(Email Tech Support)");
            Assert.Contains("Opened: mailto:customerservice@insurer.example", phone.Text);
        }

        [Fact]
        public void FeedbackOpensTheFormOrTheStore()
        {
            var phone = ContactUs();
            phone.Do("tap", "(Give Feedback)");
            // Send Feedback opens the online form and Rate the App opens the app store listing.
            phone.Do("tap", "[ Send Feedback ]");
            Assert.Contains("Opened: https://talvivio.tfaforms.net/f/memberfeedback", phone.Text);
            phone.Do("tap", "[ Rate the App ]");
            Assert.Contains("Opened: http://play.google.com/store/apps/details?id=org.TalviVio.MemberApp", phone.Text);
        }

        [Fact]
        public void MyBillIsPaidByPhoneMailOrOnline()
        {
            var phone = ContactUs();
            phone.Do("tap", "(Pay My Bill)");
            Assert.Contains("PO Box 3200", phone.Text);
            Assert.Contains("Write your member number on your check", phone.Text);
            phone.Do("tap", "[ Call to Pay My Bill ]");
            Assert.Contains("Opened: tel:1-800-555-0120", phone.Text);
            phone.Do("tap", "[ Pay My Bill Online ]");
            // Checks only that the online payment address carries an authorization parameter, not
            // its value.
            Assert.Contains("/members/BillPay/?authorization=", phone.Text);
        }
    }
}
