/*
 * Walks Get Care through PhoneScreen: a drug's tier and requirements, the pharmacy and
 * virtual-visit links for each kind of plan, a dental-only plan's care page, and the in-app web
 * views for virtual visits and Live Well with their back navigation. Every test starts a fresh
 * logged-in app on the class's shared ApiServer via Care. Web navigation is driven with the follow
 * command, which moves a WebView to a new address.
 */
using System.Linq;
using Xunit;

namespace TorbeMex.Tests
{
    // From Get Care: a drug's coverage, dental care, virtual visits and Live Well; Dev against stubs/Api.
    public class DrugsAndOnlineCareTests : IClassFixture<ApiServer>
    {
        readonly ApiServer api;

        public DrugsAndOnlineCareTests(ApiServer api)
        {
            this.api = api;
        }

        /// <summary>
        /// Logs in as the given account and opens the Care tab, where each test starts.
        /// </summary>
        PhoneScreen Care(string email = "matthew.williams@example.com")
        {
            var phone = PhoneScreen.Home(api.Uri, email);
            phone.Do("tap", "(Care)");
            return phone;
        }

        // the drug name field shows the last drug chosen, below the instructions
        static void FindDrug(PhoneScreen phone, string text, string name)
        {
            // The field's text changes to the last drug chosen, so the field is found as the first
            // parenthesized element after the instructions line, not by a fixed label.
            phone.Do("tap", "(", after: "Type the drug name.");
            // Typing into the search entry lists the matches; the result is then tapped by its
            // exact name in parentheses.
            phone.Do("type", "Entry", text);
            phone.Do("tap", $"({name})");
        }

        [Fact]
        public void ADrugsCoverageShowsItsTierAndRequirements()
        {
            var phone = Care();
            phone.Do("tap", "Find Care Covered");
            phone.Do("tap", "(Drugs)");
            phone.Do("tap", "(Drug Name)");
            // One search with no hits and one with a single hit check both result messages before
            // a drug is chosen.
            phone.Do("type", "Entry", "Zzzz");
            Assert.Contains("No results were found.", phone.Text);
            phone.Do("type", "Entry", "ator");
            Assert.Contains("One result was found.", phone.Text);
            phone.Do("tap", "(ATORVASTATIN CALCIUM)");
            Assert.Contains("Tier 1", phone.Text);
            Assert.DoesNotContain("Quantity Limit", phone.Text);
            // The quantity limit belongs to a single strength, so it appears only after that
            // strength is picked.
            phone.Do("pick", "Picker atorvastatin", "atorvastatin 40 MG Oral Tablet");
            Assert.Contains("(Quantity Limit (30 tablets per 30 days))", phone.Text);

            // Back returns to the search page, where the field now shows the previous drug;
            // FindDrug anchors on the instructions for this reason.
            phone.Do("back");
            FindDrug(phone, "adal", "ADALIMUMAB");
            Assert.Contains("Tier 5", phone.Text);
            Assert.Contains("(Prior Authorization)", phone.Text);
            phone.Do("tap", "(Find a Pharmacy)");
            Assert.Contains("Opened: https://dev.memberportal.example/find-a-pharmacy", phone.Text);
        }

        [Fact]
        public void AMedicarePlanLooksForPharmaciesAndVirtualVisitsElsewhere()
        {
            // This account's plan sends virtual visits to an outside sign-in page, and its
            // pharmacy finder to a different portal than the default account's plan uses.
            var phone = Care("robert.hayes@example.com");
            phone.Do("tap", "Book a Virtual Visit");
            Assert.Contains("Opened: https://member.teladoc.com/signin", phone.Text);

            phone.Do("tap", "Find Care Covered");
            phone.Do("tap", "(Drugs)");
            FindDrug(phone, "amox", "AMOXICILLIN");
            phone.Do("tap", "(Find a Pharmacy)");
            Assert.Contains("Opened: https://dev-medicare.memberportal.example/find-a-pharmacy", phone.Text);
        }

        [Fact]
        public void ADentalOnlyPlanFindsDentalCare()
        {
            var phone = Care("linda.moore@example.com");
            phone.Do("tap", "Find Care Covered");
            Assert.Contains("== Dental ==", phone.Text);
            Assert.Contains("You can choose any dental care provider", phone.Text);
        }

        [Fact]
        public void AVirtualVisitOpensTheSignedInPageAndGoesBackThroughItsHistory()
        {
            var phone = Care();
            phone.Do("tap", "Book a Virtual Visit");
            // The signed-in page carries an access token, matched by pattern rather than by value,
            // plus the member number and user name.
            Assert.Matches(@"WebView https://dev\.memberportal\.example/Members/MDLive/Mobile\?accessToken=[\w.-]+&memberNumber=94012345678&userName=1001", phone.Text);
            phone.Do("follow", "WebView", "https://www.mdlive.example/visit/new");
            Assert.Contains("WebView https://www.mdlive.example/visit/new", phone.Text);

            // The Virtual Visit button steps back one page in the web view's history; from the
            // first page it leaves to Get Care.
            phone.Do("tap", "(Virtual Visit)");
            Assert.Contains("WebView https://dev.memberportal.example/Members/MDLive/Mobile", phone.Text);
            phone.Do("tap", "(Virtual Visit)");
            Assert.Contains("== Get Care ==", phone.Text);
        }

        [Fact]
        public void LiveWellGoesBackThroughItsPagesThenToTheHub()
        {
            var phone = Care();
            phone.Do("tap", "Live Well");
            Assert.Contains("WebView https://healthplan.example/live-well/", phone.Text);
            // Two follows leave two pages of history above the Live Well start page.
            phone.Do("follow", "WebView", "https://healthplan.example/live-well/sleep");
            phone.Do("follow", "WebView", "https://healthplan.example/live-well/sleep/naps");

            phone.Do("back");
            // The trailing newline makes the line end at the sleep page, so the longer naps
            // address cannot match.
            Assert.Contains("WebView https://healthplan.example/live-well/sleep\n", phone.Text);
            // Two more backs go to the Live Well start page and then out to the hub.
            phone.Do("back");
            phone.Do("back");
            Assert.Contains("== Get Care ==", phone.Text);

            // with no page of its own left, Live Well closes itself and says so, so the system closes nothing more
            phone.Do("tap", "Live Well");
            // The last page on the navigation stack is the one on top, the Live Well page just
            // opened.
            Assert.True(phone.Phone.App.MainPage.Navigation.NavigationStack.Last().SendBackButtonPressed());
        }
    }
}
