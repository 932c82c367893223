/*
 * Tests the claims list, a claim's details and its EOB, reached from Home's View all Claims button
 * against the shared stub API. Year ranges are built from today's date, so the picker labels match
 * whatever year the test runs in. Rows counts the listed claims by a pattern in the screen text.
 * The paging test asks the stub for an outage with a POST to its outage path, then checks how the
 * screen recovers. Only the first outage is followed by a retry; the second is left as it is at
 * the end of the test.
 */
using System.IO;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

namespace TorbeMex.Tests
{
    // Searching claims, a claim's detail and its EOB, from Home's "View all Claims", in Dev against stubs/Api.
    public class ClaimsTests : IClassFixture<ApiServer>
    {
        readonly ApiServer api;

        public ClaimsTests(ApiServer api)
        {
            this.api = api;
        }

        /// <summary>
        /// Logs the seeded member in and opens the claims list, which first shows the current
        /// year's claims.
        /// </summary>
        PhoneScreen Claims()
        {
            var phone = PhoneScreen.Home(api.Uri, "matthew.williams@example.com");
            phone.Do("tap", "[ View all Claims ]");
            return phone;
        }

        /// <summary>
        /// Each claim row shows "] &gt; (" in the screen text, so the number of matches is the
        /// number of claims loaded.
        /// </summary>
        static int Rows(PhoneScreen phone) => Regex.Matches(phone.Text, @"\] > \(").Count;

        [Fact]
        public void ClaimsAreSearchedByMemberAndYearAPageAtATime()
        {
            var phone = Claims();
            Assert.Equal(2, Rows(phone));
            Assert.Contains($"Champaign Family Clinic Complete 3/18/{System.DateTime.Today.Year}", phone.Text);

            // Year options are labelled with the full calendar-year range built from today's year.
            var lastYear = $"1/1/{System.DateTime.Today.Year - 1} - 12/31/{System.DateTime.Today.Year - 1}";
            phone.Do("pick", "Picker 20", lastYear);
            // Last year's claims fill a first page of 20. Load More adds the one remaining claim,
            // and the button then disappears because nothing is left to load.
            Assert.Equal(20, Rows(phone));
            phone.Do("tap", "(Load More)");
            Assert.Equal(21, Rows(phone));
            Assert.DoesNotContain("(Load More)", phone.Text);

            // Picking another member narrows the list to that member's claims. A later year pick
            // keeps that member, and three years back finds nothing.
            phone.Do("pick", "Picker Matthew", "Rebecca Williams - Medical");
            Assert.Equal(1, Rows(phone));
            Assert.Contains("Riverbend Urgent Care", phone.Text);
            var threeYearsAgo = $"1/1/{System.DateTime.Today.Year - 3} - 12/31/{System.DateTime.Today.Year - 3}";
            phone.Do("pick", "Picker 20", threeYearsAgo);
            Assert.Contains("No results found for this search criteria.", phone.Text);
        }

        [Fact]
        public void APageOfClaimsThatFailsIsAskedForAgainAndThoseShownStay()
        {
            var phone = Claims();
            phone.Do("pick", "Picker 20", $"1/1/{System.DateTime.Today.Year - 1} - 12/31/{System.DateTime.Today.Year - 1}");
            using var http = new HttpClient();
            // Tells the stub to fail ClaimSearch, so the next page request fails and shows an
            // error with Retry.
            http.PostAsync(new System.Uri(api.Uri, "outage?path=ClaimSearch"), null).Result.EnsureSuccessStatusCode();
            phone.Do("tap", "(Load More)");
            Assert.Contains("The service was unavailable", phone.Text);
            phone.Do("tap", "[ Retry ]");
            // Retry keeps the 20 rows already shown instead of clearing them. The next Load More
            // then asks for page 2, which is checked in the stub's newest ClaimSearch log line.
            Assert.Equal(20, Rows(phone));
            phone.Do("tap", "(Load More)");
            Assert.Equal(21, Rows(phone));
            Assert.Contains("PageNumber=2&", api.Output.Substring(api.Output.LastIndexOf("ClaimSearch")));

            // Switching to this year and back starts paging over, so Load More shows again.
            phone.Do("pick", "Picker 20", $"1/1/{System.DateTime.Today.Year} - 12/31/{System.DateTime.Today.Year}");
            phone.Do("pick", "Picker 20", $"1/1/{System.DateTime.Today.Year - 1} - 12/31/{System.DateTime.Today.Year - 1}");
            Assert.Contains("(Load More)", phone.Text);
            // With another outage, a failed first-page search for a new member hides Load More.
            http.PostAsync(new System.Uri(api.Uri, "outage?path=ClaimSearch"), null).Result.EnsureSuccessStatusCode();
            phone.Do("pick", "Picker Matthew", "Rebecca Williams - Medical");
            Assert.Contains("The service was unavailable", phone.Text);
            Assert.DoesNotContain("(Load More)", phone.Text);
        }

        [Fact]
        public void AClaimOpensWithItsServiceLines()
        {
            var phone = Claims();
            phone.Do("tap", "Champaign Family Clinic");
            // The claim details show the claim number, and Show reveals the service lines with
            // their adjustment reasons.
            Assert.Contains("260005001", phone.Text);
            Assert.Contains("Date processed", phone.Text);
            phone.Do("tap", "[ Show ]");
            Assert.Contains("99213 Office visit, established patient", phone.Text);
            Assert.Contains("ADJUSTED REASON: Contracted rate", phone.Text);

            phone.Do("back");
            phone.Do("tap", "Prairie Imaging Center");
            // A pending claim has no processed date and no EOB link; its service lines give the
            // pending reason.
            Assert.Contains("PENDING", phone.Text);
            Assert.DoesNotContain("Date processed", phone.Text);
            Assert.DoesNotContain("Explanation of Benefits", phone.Text);
            phone.Do("tap", "[ Show ]");
            Assert.Contains("PENDING REASON: AWAITING MEDICAL RECORDS", phone.Text);
        }

        [Fact]
        public void AnEobIsDownloadedAndShownOrTheAppSaysItIsNotThere()
        {
            var phone = Claims();
            phone.Do("tap", "Champaign Family Clinic");
            phone.Do("tap", "(Explanation of Benefits)");
            // The EOB opens in a WebView pointing at a local PDF path, which the test reads to
            // check its contents.
            var file = Regex.Match(phone.Text, @"WebView (\S+\.pdf)").Groups[1].Value;
            var pdf = File.ReadAllText(file);
            Assert.StartsWith("%PDF", pdf);
            Assert.Contains("Claim 260005001", pdf);
            Assert.Contains("99213 Office visit", pdf);

            phone.Do("back");
            phone.Do("back");
            phone.Do("pick", "Picker 20", $"1/1/{System.DateTime.Today.Year - 1} - 12/31/{System.DateTime.Today.Year - 1}");
            // The claim is picked by its service date. Its EOB cannot be fetched, so the error
            // page with Retry appears.
            phone.Do("tap", $"10/2/{System.DateTime.Today.Year - 1}");
            phone.Do("tap", "(Explanation of Benefits)");
            Assert.Contains("We're sorry, there's been an error.", phone.Text);
            Assert.Contains("[ Retry ]", phone.Text);
        }
    }
}
