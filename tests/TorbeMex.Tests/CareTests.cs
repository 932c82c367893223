/*
 * Covers the Get Care area by logging a member in through PhoneScreen against the stub API and
 * stepping through care search, details, PCP changes and care gaps, then checking the screen text.
 * Helpers open the Care tab or a doctor search narrowed to a town, and count result rows by a
 * pattern in the screen text. One test bypasses the screen: it drives a search view model whose
 * answers the test releases in any order, to check that a late answer is dropped. Tests that file
 * PCP changes start their own ApiServer, because the request persists in the stub. The near-me
 * test sets a global phone position and must clear it in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using GALNONIX.Mobile.Shared;
using GALNONIX.Mobile.Shared.Models;
using GALNONIX.Mobile.TorbeMex.ViewModels;
using TorbeMex.Phone;
using Xamarin.Forms;
using Xunit;

namespace TorbeMex.Tests
{
    // Get Care: finding doctors and hospitals, their details, the PCP and its change, care gaps; Dev against stubs/Api.
    public class CareTests : IClassFixture<ApiServer>
    {
        /// <summary>
        /// The stub server xUnit shares across this class. Tests that leave the stub's data
        /// unchanged use it.
        /// </summary>
        readonly ApiServer api;

        public CareTests(ApiServer api)
        {
            this.api = api;
        }

        /// <summary>
        /// Logs the given email in at Home and opens the Care tab.
        /// </summary>
        static PhoneScreen Care(ApiServer server, string email = "matthew.williams@example.com")
        {
            var phone = PhoneScreen.Home(server.Uri, email);
            phone.Do("tap", "(Care)");
            return phone;
        }

        // Find Care with a town picked from the location search
        PhoneScreen FindDoctorsIn(string town)
        {
            // Types the first four letters of the town to bring up location suggestions, then taps
            // the suggestion with the full name. A town shorter than four characters makes
            // Substring throw.
            var phone = Care(api);
            phone.Do("tap", "Find Care Covered");
            phone.Do("tap", "(Anywhere)");
            phone.Do("type", "Entry", town.Substring(0, 4));
            phone.Do("tap", town);
            return phone;
        }

        /// <summary>
        /// Each result row shows "] &gt; (" in the screen text, so the number of matches is the
        /// number of rows loaded. The same text is the scroll target below.
        /// </summary>
        static int Rows(PhoneScreen phone) => Regex.Matches(phone.Text, @"\] > \(").Count;

        [Fact]
        public void TheCareHubOffersItsWaysToCare()
        {
            var phone = Care(api);
            Assert.Contains("My Primary Care Physician", phone.Text);
            Assert.Contains("Find Urgent Care", phone.Text);
            Assert.Contains("Book a Virtual Visit", phone.Text);
            Assert.Contains("Live Well", phone.Text);
            phone.Do("tap", "Call 24/7 Nurse Line");
            // The nurse line opens a phone link rather than a page.
            Assert.Contains("Opened: tel:1-800-555-0199", phone.Text);

            phone.Do("tap", "Find Urgent Care");
            Assert.Contains("3 Results", phone.Text);
            Assert.Contains("Riverbend Urgent Care", phone.Text);
        }

        [Fact]
        public void DoctorsInATownComeAPageAtATime()
        {
            var phone = FindDoctorsIn("CHAMPAIGN");
            phone.Do("tap", "[ View Results ]");
            // 26 doctors match, but the first page shows only 20 rows.
            Assert.Contains("26 Results", phone.Text);
            Assert.Equal(20, Rows(phone));
            Assert.Contains("CHAMPAIGN, IL 61820 0.0mi", phone.Text);

            // Scrolling to the last row loads the remaining 6.
            phone.Do("scroll", "] > (");
            Assert.Equal(26, Rows(phone));
            // Counts SearchV2 requests in the stub's log. A further scroll once all 26 rows are
            // loaded must send no new search.
            var searches = Regex.Matches(api.Output, "SearchV2").Count;
            phone.Do("scroll", "] > (");
            Assert.Equal(searches, Regex.Matches(api.Output, "SearchV2").Count);
        }

        [Fact]
        public void ASpecialtyOrANameNarrowsTheSearch()
        {
            var phone = FindDoctorsIn("CHAMPAIGN");
            phone.Do("tap", "(All Specialties)");
            // Opening the specialty list shows a Specialists group.
            Assert.Contains("(Specialists)", phone.Text);
            phone.Do("tap", "(Dermatology)");
            phone.Do("tap", "[ View Results ]");
            Assert.Contains("2 Results", phone.Text);
            Assert.Contains("Kim, Grace, MD", phone.Text);

            // A new search by name from the suggestion list narrows the results to one.
            phone.Do("tap", "[ New Search ]");
            phone.Do("tap", "(Doctor Name (optional))");
            phone.Do("type", "Entry", "Patel");
            phone.Do("tap", "(Patel, Ravi, MD)");
            phone.Do("tap", "[ View Results ]");
            Assert.Contains("1 Result", phone.Text);
        }

        // a search box whose searches answer when the test says: typing outruns them only off the phone's screen
        sealed class SlowSearch : TextSearchPageViewModel<string>
        {
            /// <summary>
            /// One pending task for each search text. Starting a second search with the same text
            /// replaces the entry.
            /// </summary>
            public readonly Dictionary<string, TaskCompletionSource<Errorable<List<TextSearchViewModel<string>>>>> Pending = new();

            public SlowSearch() : base("Search", "Type four letters.") { }

            /// <summary>
            /// Returns a task that stays pending until Answer is called for the same text, which
            /// lets the test choose the order in which searches finish.
            /// </summary>
            public override Task<Errorable<List<TextSearchViewModel<string>>>> SearchAsync(string text) =>
                (Pending[text] = new TaskCompletionSource<Errorable<List<TextSearchViewModel<string>>>>()).Task;

            /// <summary>
            /// Completes the pending search with a single option whose text is the query followed
            /// by " result". It throws KeyNotFoundException if no search was started for that text.
            /// </summary>
            public void Answer(string text) => Pending[text].SetResult(new Errorable<List<TextSearchViewModel<string>>>(
                new List<TextSearchViewModel<string>> { new TextSearchViewModel<string>(text, text + " result") }));
        }

        [Fact]
        public void ASearchThatAnswersLateDoesNotReplaceTheNewerOne()
        {
            // The phone is built and then not used. From here on the view model is driven
            // directly, not through the screen.
            new PhoneScreen(EnvironmentType.Mock);
            // With no synchronization context, the continuations of the searches do not wait to be
            // posted back to a UI loop that nothing here pumps.
            SynchronizationContext.SetSynchronizationContext(null);
            var search = new SlowSearch();
            // Two keystrokes start searches for "Spri" and "Sprin". The newer one is answered
            // first and the older one last, and the options must still show only the newer result.
            search.TextChangedCommand.Execute(new TextChangedEventArgs("Spr", "Spri"));
            search.TextChangedCommand.Execute(new TextChangedEventArgs("Spri", "Sprin"));
            search.Answer("Sprin");
            search.Answer("Spri");
            Assert.Equal(new[] { "Sprin result" }, search.Options.Select(o => o.Text));
        }

        [Fact]
        public void NearMeUsesThePhonesPositionOrSaysItCannot()
        {
            var phone = Care(api);
            phone.Do("tap", "Find Care Covered");
            phone.Do("tap", "(Anywhere)");
            phone.Do("tap", "(Near Me)");
            // With no position set, Near Me only shows a toast.
            Assert.Contains("Toast: Your location could not be determined.", phone.Text);

            try
            {
                // Sets a position for the following steps. The finally block clears
                // PhonePosition.Current so later tests again have no position.
                phone.Do("position 39.80 -89.65");
                phone.Do("tap", "(Anywhere)");
                phone.Do("tap", "(Near Me)");
                phone.Do("tap", "[ View Results ]");
                // The doctor's row index and distance in the results follow from the position that
                // was set.
                Assert.Matches(@"\[4\] > \(Berg, Henrik, MD .* SPRINGFIELD, IL 62704 1\.3mi\)", phone.Text);
            }
            finally
            {
                PhonePosition.Current = null;
            }
        }

        [Fact]
        public void FiltersNarrowTheResults()
        {
            var phone = FindDoctorsIn("CHAMPAIGN");
            phone.Do("tap", "[ View Results ]");
            phone.Do("tap", "[ Filter ]");
            // Distance, gender and language filters together leave a single doctor.
            phone.Do("tap", "[ 5 miles ]");
            phone.Do("tap", "[ Female ]");
            phone.Do("pick", "Picker Any", "Spanish");
            phone.Do("tap", "(Apply)");
            Assert.Contains("1 Result", phone.Text);
            Assert.Contains("Garcia, Elena, MD", phone.Text);

            phone.Do("tap", "[ Filter ]");
            // Reset clears the earlier filters; a switch and a text filter then give 6 results.
            phone.Do("tap", "(Reset)");
            phone.Do("toggle", "Switch off");
            phone.Do("type", "Entry", "OSF Heart");
            phone.Do("tap", "(Apply)");
            Assert.Contains("6 Results", phone.Text);
            Assert.DoesNotContain("Thompson, James", phone.Text);
        }

        [Fact]
        public void ADoctorsDetailsCallOrMapAnOffice()
        {
            var phone = FindDoctorsIn("CHAMPAIGN");
            phone.Do("tap", "[ View Results ]");
            phone.Do("tap", "Nguyen, Laura");
            Assert.Contains("Tier 1", phone.Text);
            Assert.Contains("SAVOY, IL 61874", phone.Text);
            // The phone number and the distance each open an outside app: a phone call, and a map
            // query with the office address.
            phone.Do("tap", "(217-555-0101)");
            Assert.Contains("Opened: tel:217-555-0101", phone.Text);
            phone.Do("tap", "(4.3mi)");
            Assert.Contains("Opened: geo:0,0?q=1200 W UNIVERSITY AVE", phone.Text);
        }

        [Fact]
        public void HospitalsAreFoundByTypeOrNameAndShowTheirNetworks()
        {
            var phone = Care(api);
            phone.Do("tap", "Find Care Covered");
            // The first Hospitals tap picks the search type. All Places then opens a list of place
            // types, in which Hospitals is chosen.
            phone.Do("tap", "(Hospitals)");
            phone.Do("tap", "(All Places)");
            phone.Do("tap", "(Hospitals)");
            phone.Do("tap", "[ View Results ]");
            Assert.Contains("3 Results", phone.Text);
            phone.Do("tap", "Carle Foundation Hospital");
            // A hospital's details list each participating network along with its tier.
            phone.Do("tap", "(Participating networks)");
            Assert.Contains("Riverbend Medical Hospital Plan (Tier 1)", phone.Text);

            phone.Do("back");
            phone.Do("tap", "[ New Search ]");
            // A place-name search with a chosen suggestion narrows the results to one.
            phone.Do("tap", "(Place Name (optional))");
            phone.Do("type", "Entry", "Prairie");
            phone.Do("tap", "(Prairie Imaging Center)");
            phone.Do("tap", "[ View Results ]");
            Assert.Contains("1 Result", phone.Text);
        }

        /// <summary>
        /// The date picker takes an ISO yyyy-MM-dd string. Callers pass dates relative to today so
        /// the test does not go stale.
        /// </summary>
        static void ChooseDate(PhoneScreen phone, DateTime date) => phone.Do("pick", "] Date ", date.ToString("yyyy-MM-dd"));

        [Fact]
        public void ChangingMyPcpShowsTheChangePending()
        {
            // Uses its own server because the PCP change request persists in the stub.
            using var ownApi = new ApiServer();
            var phone = Care(ownApi);
            phone.Do("tap", "My Primary Care Physician");
            phone.Do("tap", "(Change Primary Care Physician)");
            phone.Do("tap", "(Doctor Name (optional))");
            phone.Do("type", "Entry", "Garcia");
            phone.Do("tap", "(Garcia, Elena, MD)");
            phone.Do("tap", "[ View Results ]");
            phone.Do("tap", "Garcia, Elena");
            phone.Do("tap", "(Change Primary Care Physician)");
            // An effective date of yesterday is refused with a message; a date a week ahead is
            // accepted.
            ChooseDate(phone, DateTime.Today.AddDays(-1));
            Assert.Contains("Effective Date must be today or later.", phone.Text);
            ChooseDate(phone, DateTime.Today.AddDays(7));
            phone.Do("tap", "[ Confirm ]");
            Assert.Contains("We've received your request to change your Primary Care Physician (PCP) to:", phone.Text);

            phone.Do("tap", "(Back to My Plan)");
            phone.Do("tap", "(Care)");
            phone.Do("tap", "My Primary Care Physician");
            Assert.Contains("You requested a Primary Care Physician (PCP) change", phone.Text);
            Assert.Contains("Garcia, Elena, MD will be your new PCP.", phone.Text);
            // While the request is pending, the option to change the PCP is hidden.
            Assert.DoesNotContain("(Change Primary Care Physician)", phone.Text);
        }

        [Fact]
        public void ADependentsPcpMustBeAPrimaryCareDoctorAndItsChangeShowsOnTheirDetails()
        {
            // Uses its own server so the dependent's pending PCP change stays out of the shared
            // fixture.
            using var ownApi = new ApiServer();
            var phone = PhoneScreen.Home(ownApi.Uri, "matthew.williams@example.com");
            phone.Do("tap", "(Plan)");
            phone.Do("tap", "Plan Benefits What");
            phone.Do("tap", "(Covered Members)");
            // Each covered member has a View Info button, so after: picks the one that follows the
            // dependent's name.
            phone.Do("tap", "(View Info)", after: "Rebecca Williams");
            phone.Do("tap", "[ Change Primary Care Physician ]");
            phone.Do("tap", "[ View Results ]");
            phone.Do("tap", "Alvarez, Marco");
            phone.Do("tap", "(Change Primary Care Physician)");
            phone.Do("tap", "[ Confirm ]");
            // The first doctor is refused as a primary care physician for the dependent's plan.
            Assert.Contains("This provider cannot be chosen as a primary care physician for this plan.", phone.Text);

            // Two steps back return to the result list to choose another doctor.
            phone.Do("back");
            phone.Do("back");
            phone.Do("tap", "Brooks, Anthony");
            phone.Do("tap", "(Change Primary Care Physician)");
            phone.Do("tap", "[ Confirm ]");
            phone.Do("tap", "(Back to My Plan)");
            phone.Do("tap", "Plan Benefits What");
            phone.Do("tap", "(Covered Members)");
            phone.Do("tap", "(View Info)", after: "Rebecca Williams");
            // The dependent's details show the change as requested by the member who is logged in,
            // along with the new PCP.
            Assert.Contains("Matthew Williams requested a Primary Care Physician (PCP) change", phone.Text);
            Assert.Contains("Brooks, Anthony, MD will be your new PCP.", phone.Text);
        }

        [Fact]
        public void CareGapsOpenALinkANumberThePcpOrTheDoctorsSearch()
        {
            // Care gaps are listed on Home. Each one opens a different target: a web link, a phone
            // number, or the PCP's details.
            var phone = PhoneScreen.Home(api.Uri, "matthew.williams@example.com");
            phone.Do("tap", "(Annual wellness visit");
            Assert.Contains("Opened: https://www.member-portal.example/wellness", phone.Text);
            phone.Do("tap", "(Colorectal cancer screening");
            Assert.Contains("Opened: tel:1-800-555-0134", phone.Text);
            phone.Do("tap", "(Blood pressure check");
            Assert.Contains("Nguyen, Laura, MD", phone.Text);

            // For a second member, the flu vaccine gap opens the doctor search instead.
            phone = PhoneScreen.Home(api.Uri, "sarah.lopez@example.com");
            phone.Do("tap", "(Flu vaccine");
            Assert.Contains("== Find Doctors ==", phone.Text);
        }
    }
}
