using GALNONIX.Mobile.Shared;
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

            RegisterDependencies.Register(environmentType);
            DependencyService.Get<Themer>().SetStyleSheet();

            MainPage = DependencyService.Get<IAppConfig>().ApiUri == null ? (Page)new AppUpdateRequiredPage() : new RedirectPage();
        }
    }
}
