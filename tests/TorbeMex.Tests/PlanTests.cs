/*
 * Exercises the Plan tab through PhoneScreen: the ID card and wallet hand-off, spending by period
 * and plan, benefits with their linked documents and PDFs, covered members, and billing with its
 * payment site. Expected dates are built from the current year, matching stub data that moves with
 * the year. Tests that need edited data, a short session, or a server gone before a page loads
 * start their own ApiServer, whose second argument rewrites the data text. One test calls the mock
 * member details service directly under a day-first culture.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using GALNONIX.Mobile.TorbeMex.Services;
using Xunit;

namespace TorbeMex.Tests
{
    // My Plan's jobs: ID card and wallet, spending, benefits and their documents, covered members, billing.
    public class PlanTests : IClassFixture<ApiServer>
    {
        /// <summary>
        /// Current year, used to build the dates the stub data shows, such as the end of the
        /// benefit period.
        /// </summary>
        static readonly int Year = DateTime.Today.Year;

        readonly ApiServer api;

        public PlanTests(ApiServer api)
        {
            this.api = api;
        }

        /// <summary>
        /// Logs in as the given account and opens the Plan tab.
        /// </summary>
        PhoneScreen MyPlan(string email = "matthew.williams@example.com")
        {
            var phone = PhoneScreen.Home(api.Uri, email);
            phone.Do("tap", "(Plan)");
            return phone;
        }

        /// <summary>
        /// Takes the path after "WebView" on the screen, the local PDF the web view shows, and
        /// reads its raw text, so checks match the text as it is written in the file.
        /// </summary>
        static string PdfShown(PhoneScreen phone) => File.ReadAllText(Regex.Match(phone.Text, @"WebView (\S+\.pdf)").Groups[1].Value);

        [Fact]
        public void AnIdCardShowsBothSidesOfThePickedMembersCardAndGoesToTheWallet()
        {
            var phone = MyPlan();
            phone.Do("tap", "ID Card View");
            Assert.Contains("ID card 94012345678 front", phone.Text);
            Assert.Contains("ID card 94012345678 back", phone.Text);

            // Picking another member's medical card redraws both sides; Enlarge shows the front as
            // a PNG image, and Flip card turns it to the back.
            phone.Do("pick", "Picker Matthew", "Ann Williams - Medical");
            phone.Do("tap", "(Enlarge)");
            Assert.Contains("Image stream (PNG 1012x638, Title:ID card 94000000002 front)", phone.Text);
            phone.Do("tap", "[ Flip card ]");
            Assert.Contains("ID card 94000000002 back", phone.Text);

            phone.Do("back");
            // Back returns to the card page, where Send to Wallet hands the wallet a save token,
            // reported on the screen.
            phone.Do("tap", "[ Send to Wallet ]");
            Assert.Contains("Wallet: handed a Google Pay save JWT", phone.Text);
        }

        [Fact]
        public void SpendingReloadsForAnotherPeriodAndPlan()
        {
            var phone = MyPlan();
            phone.Do("tap", "Spending Deductible");
            Assert.Contains($"values reset on 12/31/{Year}.", phone.Text);
            // Picking last year's period reloads the figures, including the family member's row.
            phone.Do("pick", "Picker 01/01", $"01/01/{Year - 1} - 12/31/{Year - 1}");
            Assert.Contains($"values reset on 12/31/{Year - 1}.", phone.Text);
            Assert.Contains("REBECCA WILLIAMS", phone.Text);

            // The plan picker switches to the dental plan, whose page states its annual maximum.
            phone.Do("pick", "Picker Medical", "Dental - RIVERBEND DENTAL");
            Assert.Contains("Dental benefits have an annual maximum of $1,500.", phone.Text);
        }

        [Fact]
        public void BenefitsShowTheCoverageAndOpenTheirDocuments()
        {
            var phone = MyPlan();
            phone.Do("tap", "Plan Benefits What");
            phone.Do("tap", "(Doctor Visits)");
            Assert.Contains("Primary Care Visit", phone.Text);
            phone.Do("tap", "(Prescription Drugs)");
            phone.Do("tap", "(Prescription Drug Benefits)");
            Assert.Contains("Opened: https://www.member-portal.example/media/formulary/riverbend-formulary.pdf", phone.Text);

            phone.Do("tap", "(Benefits Documents)");
            phone.Do("tap", "(Your Wellness Benefits)");
            // The expected text has a backslash before the parenthesis because PDF literal strings
            // escape parentheses in the raw file.
            Assert.Contains("5A0\\), group S0003D", PdfShown(phone));
            phone.Do("back");
            phone.Do("tap", "(Summary of Benefits and Coverage)");
            Assert.Contains("Summary of Benefits and Coverage", PdfShown(phone));

            phone.Do("back");
            // The dental plan offers its own benefits entry and has no documents entry.
            phone.Do("pick", "Picker Medical", "Dental - RIVERBEND DENTAL");
            Assert.Contains("(Dental Benefits)", phone.Text);
            Assert.DoesNotContain("(Benefits Documents)", phone.Text);
        }

        [Fact]
        public void AnActivePlanShowsItsBenefitsAfterAPlanWithoutBenefits()
        {
            // The edit gives the dental plan's entry in the data text a different number key, and
            // the test then expects that plan to read as not yet active.
            using var ownApi = new ApiServer("", data => data.Replace("\"94012345679\": {\"Name\": \"RIVERBEND DENTAL\"", "\"94012345670\": {\"Name\": \"RIVERBEND DENTAL\""));
            var phone = PhoneScreen.Home(ownApi.Uri, "matthew.williams@example.com");
            phone.Do("tap", "(Plan)");
            phone.Do("tap", "Plan Benefits What");
            phone.Do("pick", "Picker Medical", "Dental - RIVERBEND DENTAL");
            Assert.Contains("Your plan is not yet active.", phone.Text);
            Assert.DoesNotContain("(Doctor Visits)", phone.Text);

            // Going back to the medical plan must clear the not-yet-active message and show its
            // categories again.
            phone.Do("pick", "Picker Dental", "Medical - RIVERBEND MEDICAL HEALTH");
            Assert.DoesNotContain("Your plan is not yet active.", phone.Text);
            phone.Do("tap", "(Doctor Visits)");
            Assert.Contains("Primary Care Visit", phone.Text);
        }

        [Fact]
        public void TheMockFamilyReadsItsDatesOnADayFirstPhone()
        {
            var culture = CultureInfo.CurrentCulture;
            // en-GB reads dates day first; the original culture is restored in finally so later
            // tests run under it.
            CultureInfo.CurrentCulture = new CultureInfo("en-GB");
            try
            {
                // Wait rethrows a failure wrapped in an AggregateException, which Record.Exception
                // captures, so null means the mock family loaded without error.
                Assert.Null(Record.Exception(() => new MemberDetailsServiceMock().GetFamily(null, "94012345678").Wait()));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void CoveredMembersOpenAMembersDetailsAndCard()
        {
            var phone = MyPlan();
            phone.Do("tap", "Plan Benefits What");
            phone.Do("tap", "(Covered Members)");
            Assert.Contains("Ann Williams", phone.Text);
            // The after argument makes the tap pick the View Info that follows this member's line,
            // not the first one on the page.
            phone.Do("tap", "(View Info)", after: "Rebecca Williams");
            Assert.Contains("== Member Details ==", phone.Text);
            Assert.Contains("Rebecca Williams", phone.Text);
            Assert.Contains("3/21/2015", phone.Text);
            Assert.Contains("Patel, Ravi, MD", phone.Text);

            phone.Do("tap", "(View ID Card)");
            Assert.Contains("ID card 94000000003 front", phone.Text);
        }

        [Fact]
        public void BillingShowsEachPlansBalanceAndMakeAPaymentOpensBillPay()
        {
            var phone = MyPlan();
            phone.Do("tap", "Billing Pay");
            Assert.Contains("$612.40", phone.Text);
            Assert.Contains($"12/1/{Year}", phone.Text);
            // The dental plan carries a credit, shown as a negative balance.
            phone.Do("pick", "Picker Matthew", "Matthew Williams - Dental");
            Assert.Contains("-$12.00", phone.Text);
            Assert.Contains("Credit", phone.Text);

            phone.Do("pick", "Picker Matthew", "Matthew Williams - Medical");
            phone.Do("tap", "[ Make a Payment ]");
            // The payment address is read off the "Opened:" line and fetched over HTTP, blocking
            // on Result; the bill pay page reports the medical plan's amount due.
            var site = Regex.Match(phone.Text, @"Opened: (\S+/members/BillPay/\?authorization=\w+)").Groups[1].Value;
            using var browser = new HttpClient();
            Assert.Contains("Member 94012345678: $612.40 due.", browser.GetStringAsync(site).Result);
        }

        [Fact]
        public void MakeAPaymentOpensBillPayForAnEmailWithAPlusSign()
        {
            // The data's email is rewritten to one with a plus sign, which must still yield a bill
            // pay address with an authorization.
            using var ownApi = new ApiServer("", data => data.Replace("matthew.williams@example.com", "matthew+plan@example.com"));
            var phone = PhoneScreen.Home(ownApi.Uri, "matthew+plan@example.com");
            phone.Do("tap", "(Plan)");
            phone.Do("tap", "Billing Pay");
            phone.Do("tap", "[ Make a Payment ]");
            Assert.Matches(@"Opened: \S+/members/BillPay/\?authorization=\w+", phone.Text);
        }

        [Fact]
        public void BillingShowsTheErrorWhenThePremiumCannotBeHad()
        {
            PhoneScreen phone;
            // The server is gone once the block ends, so the billing page has nothing to reach and
            // shows the error with Retry.
            using (var ownApi = new ApiServer())
            {
                phone = PhoneScreen.Home(ownApi.Uri, "matthew.williams@example.com");
                phone.Do("tap", "(Plan)");
            }
            phone.Do("tap", "Billing Pay");
            Assert.Contains("The service was unavailable; please check your internet connection", phone.Text);
            Assert.Contains("[ Retry ]", phone.Text);
        }

        [Fact]
        public void MyPlanAsksToLogInAgainOnceTheSessionEnded()
        {
            // Tokens last 10 seconds here; waiting 11 lets the session expire before the Plan tab
            // calls the server.
            using var ownApi = new ApiServer("--token-lifetime 10");
            var phone = PhoneScreen.Home(ownApi.Uri, "matthew.williams@example.com");
            Thread.Sleep(TimeSpan.FromSeconds(11));
            phone.Do("tap", "(Plan)");
            Assert.Contains("Your session ended. Please try logging in again.", phone.Text);
            Assert.Contains("[ Log In ]", phone.Text);
        }

        [Fact]
        public void APastDuePlanWithoutBillPaySaysSo()
        {
            // This account's plan is past due and terminated and has no bill pay account, so Make
            // a Payment shows a message instead of opening a site.
            var phone = MyPlan("sarah.lopez@example.com");
            phone.Do("tap", "Billing Pay");
            Assert.Contains("$455.00", phone.Text);
            Assert.Contains("Past Due:", phone.Text);
            Assert.Contains("Your policy is currently terminated.", phone.Text);
            phone.Do("tap", "[ Make a Payment ]");
            Assert.Contains("Your account on our online premium bill pay tool hasn't been set up yet.", phone.Text);

        }
    }
}
