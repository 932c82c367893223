/*
 * Covers the Activity and Messages tabs: notification paging, read and delete state, where each
 * notification and push leads, message threads with replies, and the Ask a Question form with its
 * checks and failure cases. Several tests that read, delete or reply start their own ApiServer so
 * those changes don't carry into tests on the shared one. Two tests dispose their server before
 * submitting, to see how the app behaves with no server to reach. The question's member on the
 * server side is checked through the server's Output text.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace TorbeMex.Tests
{
    // Notifications, push actions, message threads and questions to customer service; Dev against stubs/Api.
    public class MessagesTests : IClassFixture<ApiServer>
    {
        readonly ApiServer api;

        public MessagesTests(ApiServer api)
        {
            this.api = api;
        }

        /// <summary>
        /// Counts the occurrences of "] &gt; " in the screen text, the mark on a list row's line,
        /// to see how many rows the list has loaded.
        /// </summary>
        static int Rows(PhoneScreen phone) => Regex.Matches(phone.Text, @"\] > ").Count;

        /// <summary>
        /// Returns the first screen line holding the text; First throws if no line does, which
        /// fails the test.
        /// </summary>
        static string Row(PhoneScreen phone, string text) => phone.Text.Split('\n').First(l => l.Contains(text));

        [Fact]
        public void NotificationsComeAPageAtATimeAndAreReadOrDeleted()
        {
            using var ownApi = new ApiServer();
            var phone = PhoneScreen.Home(ownApi.Uri, "matthew.williams@example.com");
            phone.Do("tap", "(Activity)");
            // The first page holds 20 notifications; scrolling the list loads the rest, 25 in all.
            Assert.Equal(20, Rows(phone));
            phone.Do("scroll", "] > ");
            Assert.Equal(25, Rows(phone));

            // An unread notification is marked highlighted; opening its detail marks it read, so
            // the mark is gone after going back.
            Assert.Contains("(highlighted)", Row(phone, "Your Explanation of Benefits is ready"));
            phone.Do("tap", "Your Explanation of Benefits is ready");
            Assert.Contains("== Notification Detail ==", phone.Text);
            Assert.Contains("https://dev.memberportal.example/SwitchTo/Claims/260005001", phone.Text);
            phone.Do("back");
            Assert.DoesNotContain("(highlighted)", Row(phone, "Your Explanation of Benefits is ready"));

            // The row's context menu deletes it; reopening Activity reloads the list and confirms
            // that the delete and the read state both held.
            phone.Do("menu", "Your authorization request was approved", "Delete");
            Assert.DoesNotContain("Your authorization request was approved", phone.Text);
            phone.Do("tap", "(Activity)");
            Assert.DoesNotContain("Your authorization request was approved", phone.Text);
            Assert.DoesNotContain("(highlighted)", Row(phone, "Your Explanation of Benefits is ready"));
        }

        [Fact]
        public void EachNotificationActionOpensItsPage()
        {
            var phone = PhoneScreen.Home(api.Uri, "matthew.williams@example.com");
            phone.Do("tap", "(Activity)");
            // Taps a row, checks the page it opened by a text shown there, and goes back to the
            // list for the next row.
            void Opens(string row, string shown)
            {
                phone.Do("tap", row);
                Assert.Contains(shown, phone.Text);
                phone.Do("back");
            }
            Opens("The EOB for your March 18 visit is ready", "== EOB ==");
            Opens("We received a new claim", "260005002");
            Opens("Your claim was processed", "250005007");
            Opens("Your member booklet is ready", "== DOC ==");
            Opens("Your Summary of Benefits and Coverage is ready", "== SBC ==");
            Opens("You have a new letter Mar", "== Letter ==");
            Opens("Rebecca's new ID card is ready", "ID card 94000000003 front");
            Opens("We answered your question", "== Message Detail ==");
            Opens("Time for your colorectal cancer screening", "Hi, Matthew");
            // This notification opens an outside address instead of a page, so the list stays up
            // and no back is needed.
            phone.Do("tap", "Free flu shots at participating pharmacies");
            Assert.Contains("Opened: https://www.member-portal.example/wellness", phone.Text);
            Assert.Contains("== Notifications ==", phone.Text);
        }

        [Fact]
        public void APushIsRoutedAtTheNextStart()
        {
            var phone = PhoneScreen.Home(api.Uri, "matthew.williams@example.com");
            // The whole push text is sent as one command; the app keeps the pushed claim and
            // routes to it at the next login after logging out.
            phone.Do("push claim:new 5002");
            phone.Do("tap", "(More)");
            phone.Do("tap", "(Log Out)");
            phone.Do("tap", "[ Yes, continue logging out ]");
            phone.Do("type", "(Password)", "Passw0rd!");
            phone.Do("tap", "(Log In)");
            Assert.Contains("== Claim Detail ==", phone.Text);
            Assert.Contains("260005002", phone.Text);

            phone.Do("push claim:new 99999");
            // A new PhoneScreen on the same storage starts the app again on what the first start
            // stored, and only the password is typed; a push for a claim the server doesn't have
            // ends on the error page.
            var next = new PhoneScreen(GALNONIX.Mobile.Shared.EnvironmentType.Dev, api.Uri, phone.Storage);
            next.Do("type", "(Password)", "Passw0rd!");
            next.Do("tap", "(Log In)");
            Assert.Contains("== Error ==", next.Text);
            Assert.Contains("Information could not be found.", next.Text);
        }

        [Fact]
        public void AThreadMarksItsAnswerReadAndTakesAReply()
        {
            using var ownApi = new ApiServer();
            var phone = PhoneScreen.Home(ownApi.Uri, "matthew.williams@example.com");
            phone.Do("tap", "(Messages)");
            // The unread thread's row shows the ellipse image; the list loads 20 threads first and
            // 22 after scrolling.
            Assert.Contains("ellipse.png", Row(phone, "Karen"));
            Assert.Equal(20, Rows(phone));
            phone.Do("scroll", "] > ");
            Assert.Equal(22, Rows(phone));

            // Each tap goes to the first numbered line with the sender's name on the screen shown
            // at that moment; the third passes Reply as the tap's argument.
            phone.Do("tap", "Karen");
            phone.Do("tap", "Karen");
            phone.Do("tap", "Karen", "Reply");
            // An empty reply is refused with a required message.
            phone.Do("tap", "[ Submit ]");
            Assert.Contains("Message is required.", phone.Text);
            phone.Do("type", "Editor", "Thank you, that helps.");
            phone.Do("tap", "[ Submit ]");
            Assert.Contains("Matthew Williams Thank you, that helps.", phone.Text);

            phone.Do("back");
            // The first list row is the thread just replied to, now showing the reply after its
            // category, and no thread is left marked unread.
            Assert.Contains("Claims Thank you, that helps.", phone.Text.Split('\n').First(l => l.Contains("] > ")));
            Assert.DoesNotContain("ellipse.png", phone.Text);
        }

        [Fact]
        public void AQuestionToCustomerServiceStartsANewThread()
        {
            var phone = PhoneScreen.Home(api.Uri, "matthew.williams@example.com");
            phone.Do("tap", "(Messages)");
            // Submitting an empty form shows the category check and the question check together.
            phone.Do("tap", "[ Ask a Question ]");
            phone.Do("tap", "[ Submit ]");
            Assert.Contains("Please select a category", phone.Text);
            Assert.Contains("Question is required.", phone.Text);

            phone.Do("pick", "Picker What can we help you with?", "Pharmacy");
            // The member picker files the question under a covered family member; the server's
            // output shows that member's number.
            phone.Do("pick", "Picker Matthew Williams", "Rebecca Williams");
            phone.Do("type", "Editor", "Is Rebecca covered for allergy tablets?");
            phone.Do("tap", "[ Submit ]");
            Assert.Contains("Thank you for your question", phone.Text);
            phone.Do("tap", "[ Continue ]");
            phone.Do("tap", "(Messages)");
            Assert.Contains("Pharmacy Is Rebecca covered for allergy", phone.Text);
            Assert.Contains("questionMember=94000000003", api.Output);
        }

        [Fact]
        public void AQuestionTheServerMissesIsNotThanked()
        {
            PhoneScreen phone;
            // The server is disposed once the form is open, so the submit below has no server to
            // reach, and the page stays on the form without the thank-you.
            using (var ownApi = new ApiServer())
            {
                phone = PhoneScreen.Home(ownApi.Uri, "matthew.williams@example.com");
                phone.Do("tap", "(Messages)");
                phone.Do("tap", "[ Ask a Question ]");
            }
            phone.Do("pick", "Picker What can we help you with?", "Pharmacy");
            phone.Do("type", "Editor", "Is Rebecca covered for allergy tablets?");
            phone.Do("tap", "[ Submit ]");
            Assert.DoesNotContain("Thank you for your question", phone.Text);
            Assert.Contains("== Ask a Question ==", phone.Text);
        }

        [Fact]
        public void AQuestionAboutOneOfTwoMembersOfTheSameNameIsAboutThatMember()
        {
            var phone = PhoneScreen.Home(api.Uri, "robert.hayes@example.com");
            phone.Do("tap", "(Messages)");
            phone.Do("tap", "[ Ask a Question ]");
            phone.Do("pick", "Picker What can we help you with?", "Benefits");
            // Two covered members share a name, so the picker labels one with its member number,
            // and the question goes under that number.
            phone.Do("pick", "Picker Robert Hayes", "Robert Hayes (94066600002)");
            phone.Do("type", "Editor", "Is my son covered for physical therapy?");
            phone.Do("tap", "[ Submit ]");
            Assert.Contains("Thank you for your question", phone.Text);
            Assert.Contains("questionMember=94066600002", api.Output);
        }
    }
}
