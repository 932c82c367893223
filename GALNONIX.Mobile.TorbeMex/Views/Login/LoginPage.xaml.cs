/*
 * Wires the login page to its view model: finishing the password entry triggers the login command,
 * and each appearance fills a blank login with the cached email before loading the view model.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using GALNONIX.Mobile.Shared.Controls;
using GALNONIX.Mobile.TorbeMex.ViewModels.Login;
using GALNONIX.Mobile.Shared.Helpers;

namespace GALNONIX.Mobile.TorbeMex.Views.Login
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LoginPage : BaseContentPage
	{
        /// <summary>
        /// Fetched as the dependency service's global instance, so the cache object is shared
        /// app-wide.
        /// </summary>
        private readonly UnsecurePersistentCache persistentBlobCache = DependencyService.Get<UnsecurePersistentCache>(DependencyFetchTarget.GlobalInstance);

        public LoginPage()
		{
			InitializeComponent ();

            viewModel.Navigation = Navigation;
            password.Completed += (sender, e) =>
              {
                // Checked first so the return key never bypasses the command's own enablement
                // rules.
                if (viewModel.OnLoginClicked.CanExecute(null))
                {
                    viewModel.OnLoginClicked.Execute(null);
                }
            };
            Appearing += async (sender, e) =>
              {
                // Text the user already entered is never overwritten by the cached email.
                if (string.IsNullOrWhiteSpace(viewModel.Login))
                {
                  var cachedLoginEmail = persistentBlobCache.LoginEmail;
                  if (!string.IsNullOrWhiteSpace(cachedLoginEmail))
                  {
                    viewModel.Login = cachedLoginEmail;
                  }
                }
                await viewModel.LoadAsync();
              };
		}


    }
}
