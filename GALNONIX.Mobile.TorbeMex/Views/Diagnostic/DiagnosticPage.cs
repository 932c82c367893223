/*
 * Base for diagnostic pages: it tracks one analytics event carrying the page title when each
 * instance first appears, and gives subclasses the analytics and session services.
 */
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.Views.Diagnostic
{
    public class DiagnosticPage : ContentPage
    {
        bool hasAppearedBefore;

        protected readonly UserAnalytics userAnalytics = DependencyService.Get<UserAnalytics>();
        protected readonly Session session = DependencyService.Get<Session>();

        public DiagnosticPage()
        {
            Appearing += OnAppearing;
        }

        void OnAppearing(object sender, System.EventArgs e)
        {
            if (hasAppearedBefore) return;

            // Title is read when the page is first shown, so a title set after construction is the
            // one recorded.
            userAnalytics.Track(Mobile.Shared.AnalyticsEvent.OpenDiagnosticPage,
                ("Title", Title));
            hasAppearedBefore = true;
        }
    }
}
