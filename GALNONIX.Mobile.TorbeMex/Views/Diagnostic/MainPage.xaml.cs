/*
 * Wires the diagnostic menu: each command on the view model is a lambda that resolves what it
 * needs, such as a cache from DependencyService, only when it runs, then pushes a viewer page or
 * changes the persistent cache. The back button leaves the diagnostic pages by replacing the
 * application's main page.
 */
using System;
using PCLStorage;
using GALNONIX.Mobile.Shared.Helpers;
using GALNONIX.Mobile.TorbeMex.ViewModels.Diagnostic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALNONIX.Mobile.TorbeMex.Views.Diagnostic
{
    /// <summary>The diagnostic menu (ten taps on the About page's logo): configuration, device and session, and the test pages.</summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : DiagnosticPage
    {
        // the view model has plain command properties: they are filled before the page binds to it
        private readonly MainPageViewModel viewModel = new MainPageViewModel();

        public MainPage()
        {
            // A new CachePage is pushed on every tap, on top of this page's navigation stack.
            viewModel.ViewInMemoryCacheCommand = new Command(async () =>
                await Navigation.PushAsync(new CachePage(DependencyService.Get<InMemoryCache>(), "In Memory Cache")));

            viewModel.ViewUnsecureCacheCommand = new Command(async () =>
                await Navigation.PushAsync(new CachePage(DependencyService.Get<UnsecurePersistentCache>(), "Unsecure Cache")));

            viewModel.ClearUnsecureCacheCommand = new Command(() =>
            {
                var cache = DependencyService.Get<UnsecurePersistentCache>();
                cache.Clear();
                cache.Flush();
            });

            // Only the skip-intro flag is reset; other cached values stay.
            viewModel.ClearSkipIntroductionFlag = new Command(() =>
            {
                var cache = DependencyService.Get<UnsecurePersistentCache>();
                cache.SkipIntroPage = false;
                cache.Flush();
            });

            viewModel.ViewLocalFilesCommand = new Command(async () =>
                await Navigation.PushAsync(new FolderPage(FileSystem.Current.LocalStorage)));

            viewModel.HaIconTestsCommand = new Command(async () =>
                await Navigation.PushAsync(new HaIconTestPage()));

            viewModel.ViewAnimatedImageTestPage = new Command(async () =>
                await Navigation.PushAsync(new AnimatedImageTestPage()));

            // The exception is not caught here, so it leaves the command's Execute and travels up
            // through the tap that ran it.
            viewModel.CustomGenerateTestCrash = new Command(() =>
            {
                throw new InvalidOperationException("Test crash from the diagnostic page.");
            });

            BindingContext = viewModel;
            InitializeComponent();
        }

        private void OnBackToAppClicked(object sender, EventArgs e)
        {
            // Replacing MainPage drops the whole diagnostic navigation stack at once.
            Application.Current.MainPage = new RedirectPage();
        }
    }
}
