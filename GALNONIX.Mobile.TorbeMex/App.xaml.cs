using System.Threading.Tasks;
using GALNONIX.Mobile.Shared;
using GALNONIX.Mobile.Shared.Helpers;
using GALNONIX.Mobile.TorbeMex.Services;
using GALNONIX.Mobile.TorbeMex.Views;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex
{
    public partial class App : Application
    {
        // The platform projects start the app with the environment they are built for.
        public App(EnvironmentType environmentType)
        {
            InitializeComponent();

            // Must run before any DependencyService.Get below, which resolve what it registers.
            RegisterDependencies.Register(environmentType);
            DependencyService.Get<Themer>().SetStyleSheet();

            // a push the platform hands on is kept; RedirectPage routes it at the next start
            var pushNotifications = DependencyService.Get<IPushNotificationApi>();
            if (pushNotifications != null)
                pushNotifications.OnPushNotificationReceived = push =>
                {
                    var cache = DependencyService.Get<UnsecurePersistentCache>();
                    cache.ActionType = push.ActionType;
                    cache.ActionKey = push.ActionKey;
                    cache.ActionLink = push.ActionLink;
                    // Flushed at once so RedirectPage can read the action on the next start.
                    cache.Flush();
                    return Task.CompletedTask;
                };

            // A null ApiUri shows AppUpdateRequiredPage instead of the normal start.
            MainPage = DependencyService.Get<IAppConfig>().ApiUri == null ? (Page)new AppUpdateRequiredPage() : new RedirectPage();
        }
    }
}
