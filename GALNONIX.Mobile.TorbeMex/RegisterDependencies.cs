/*
 * Registers the app's services with the Xamarin.Forms DependencyService, so that later lookups
 * return the implementations chosen for the given environment. Fourteen helper and cache types are
 * registered for every environment. A switch on the environment then picks the IAppConfig
 * implementation. For Mock, each service interface is bound to a mock class and the method returns
 * early. For the other four listed environments, the same interfaces are bound to the real service
 * classes after the config. Register has to run before any of these services is resolved.
 */
using GALNONIX.Mobile.TorbeMex.Config;
using GALNONIX.Mobile.TorbeMex.Helpers;
using GALNONIX.Mobile.TorbeMex.Services;
using GALNONIX.Mobile.Shared;
using GALNONIX.Mobile.Shared.Helpers;
using GALNONIX.Mobile.Shared.Models;
using GALNONIX.Mobile.Shared.Services;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex
{
    /// <summary>
    /// Static entry point with no state of its own; every registration goes into the global
    /// DependencyService.
    /// </summary>
    public static class RegisterDependencies
    {
        public static void Register(EnvironmentType environmentType)
        {
            // These types are registered without an interface, so callers resolve them by their
            // concrete type. By default, DependencyService.Get hands out one shared global
            // instance of each.
            DependencyService.Register<Session>();
            DependencyService.Register<Analytics>();
            DependencyService.Register<UserAnalytics>();
            DependencyService.Register<Launcher>();
            DependencyService.Register<FileService>();
            DependencyService.Register<InMemoryCache>();
            DependencyService.Register<UnsecurePersistentCache>();
            DependencyService.Register<SecurePersistentCache>();
            DependencyService.Register<ApiDiscovery>();
            DependencyService.Register<ApiModel>();
            DependencyService.Register<Themer>();
            DependencyService.Register<NavBarHelper>();
            DependencyService.Register<DevicePositionHelper>();
            DependencyService.Register<PushNotificationHelper>();

            // An environment value that no case matches registers no IAppConfig, but execution
            // still falls through to the real service registrations below.
            switch (environmentType)
            {
                case EnvironmentType.Mock:
                    DependencyService.Register<IAppConfig, MockAppConfig>();
                    DependencyService.Register<IAuthenticationService, AuthenticationServiceMock>();
                    DependencyService.Register<IMemberDetailsService, MemberDetailsServiceMock>();
                    DependencyService.Register<IRegistrationService, RegistrationServiceMock>();
                    DependencyService.Register<IProviderSearchService, ProviderSearchServiceMock>();
                    DependencyService.Register<IPrimaryDoctorsService, PrimaryDoctorsServiceMock>();
                    DependencyService.Register<ICardService, CardServiceMock>();
                    DependencyService.Register<IClaimService, ClaimServiceMock>();
                    DependencyService.Register<INotificationService, NotificationServiceMock>();
                    DependencyService.Register<IQuestionService, QuestionServiceMock>();
                    DependencyService.Register<IWalletService, WalletServiceMock>();
                    DependencyService.Register<IDrugService, DrugServiceMock>();
                    // Returning here keeps the real-service registrations after the switch from
                    // also being made for Mock.
                    return;
                case EnvironmentType.Development:
                    // A break, unlike the Mock case's return, continues to the shared real-service
                    // registrations.
                    DependencyService.Register<IAppConfig, DevAppConfig>();
                    break;
                case EnvironmentType.Qa:
                    DependencyService.Register<IAppConfig, QaAppConfig>();
                    break;
                case EnvironmentType.Uat:
                    DependencyService.Register<IAppConfig, UatAppConfig>();
                    break;
                case EnvironmentType.Prod:
                    DependencyService.Register<IAppConfig, ProdAppConfig>();
                    break;
            }

            // Reached for Development, Qa, Uat and Prod. The service classes bound here are the
            // same for all four, so the only registration that differs between them is the
            // IAppConfig chosen above.
            DependencyService.Register<IAuthenticationService, AuthenticationService>();
            DependencyService.Register<IMemberDetailsService, MemberDetailsService>();
            DependencyService.Register<IRegistrationService, RegistrationService>();
            DependencyService.Register<IProviderSearchService, ProviderSearchService>();
            DependencyService.Register<IPrimaryDoctorsService, PrimaryDoctorsService>();
            DependencyService.Register<ICardService, CardService>();
            DependencyService.Register<IClaimService, ClaimService>();
            DependencyService.Register<INotificationService, NotificationService>();
            DependencyService.Register<IQuestionService, QuestionService>();
            DependencyService.Register<IDrugService, DrugService>();
            DependencyService.Register<IWalletService, WalletService>();
        }
    }
}
