/*
 * Decides which page the app opens on and installs it as the main page inside a NavigationPage.
 * GetNextPageAsync checks conditions in a fixed order and returns the first match: intro, login,
 * user-details error, expired password, missing member numbers, email confirmation, biometric
 * registration, push registration, a pending notification action, then HomePage. A failure comes
 * back as an Errorable error, which CustomLoadAsync turns into an ErrorPage.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;

using GALNONIX.Mobile.TorbeMex.Helpers;
using GALNONIX.Mobile.TorbeMex.Models;
using GALNONIX.Mobile.TorbeMex.Services;
using GALNONIX.Mobile.TorbeMex.Views;
using GALNONIX.Mobile.TorbeMex.Views.AccountSettings;
using GALNONIX.Mobile.TorbeMex.Views.Login;
using GALNONIX.Mobile.Shared.Helpers;
using GALNONIX.Mobile.Shared.Models;
using GALNONIX.Mobile.Shared.Services;
using Page = Xamarin.Forms.Page;

namespace GALNONIX.Mobile.TorbeMex.ViewModels
{
	public class RedirectPageViewModel : BaseNavBarViewModel
	{
		private readonly Launcher appLauncher;
		private string errorMessage;

		public RedirectPageViewModel() : this(new DependencyServiceWrapper())
		{ 
		}

		public RedirectPageViewModel(IDependencyService dependencyService):base(dependencyService)
		{
			appLauncher = this.dependencyService.Get<Launcher>();
		}

		public string ErrorMessage
		{
			get => errorMessage;
			set => SetProperty(ref errorMessage, value);
		}

		protected override async Task CustomLoadAsync()
		{
			var nextPage = await GetNextPageAsync();
			ErrorMessage = nextPage.UserFriendlyError;

			// On an error the text goes to ErrorPage; otherwise nextPage.Model becomes the root
			// page.
			Page pageToSet = nextPage.IsError() ? new ErrorPage(nextPage.UserFriendlyError) : nextPage.Model;

			Application.Current.MainPage = new NavigationPage(pageToSet);
		}

		private async Task<Errorable<Page>> GetNextPageAsync()
		{
			var unsecurePersistentCache = dependencyService.Get<UnsecurePersistentCache>();

			if (!unsecurePersistentCache.SkipIntroPage)
				return new Errorable<Page>(new IntroPage());

			// The action values are copied to locals first, because the logged-out branch clears
			// them in the cache before it opens the link.
			var actionType = unsecurePersistentCache.ActionType;
			var actionKey = unsecurePersistentCache.ActionKey;
			var actionLink = unsecurePersistentCache.ActionLink;			

			var session = dependencyService.Get<Session>();
			if (!session.HasActiveAccessToken())
			{
				// Without an active token, a stored link is cleared and then opened, together with
				// the stored type and key being cleared, and the user still lands on LoginPage.
				if (!string.IsNullOrEmpty(actionLink))
				{	
					unsecurePersistentCache.ActionType = null;
					unsecurePersistentCache.ActionKey = null;
					unsecurePersistentCache.ActionLink = null;
					unsecurePersistentCache.Flush();
					appLauncher.Browse(actionLink);
				}
				
				return new Errorable<Page>(new LoginPage());
			}

			var memberService = dependencyService.Get<IMemberDetailsService>();

			var detailsResult = await memberService.GetUserDetailsAsync(session.AccessToken);
			if (detailsResult.IsError())
			{
				// A null model carrying the details error makes CustomLoadAsync show ErrorPage.
				var errorResult = new Errorable<Page>(null);
				errorResult.InjectErrorFrom(detailsResult);

				return errorResult;
			}

			var userDetails = detailsResult.Model;

			if (userDetails.PasswordExpiration.HasValue)
			{
				if (DateTime.Now > userDetails.PasswordExpiration.Value)
				{
					return new Errorable<Page>(new PasswordExpiredPage());
				}
			}

			var memberNumbers = userDetails.MemberNumbers;
			if (memberNumbers == null || !memberNumbers.Any())
			{
				return new Errorable<Page>(new MissingMemberPage());
			}

			if (userDetails.IsEmailVerified == false && IsDue(unsecurePersistentCache.NextVerifyEmailDateTime))
			{
				return new Errorable<Page>(new EmailConfirmationPage());
			}

			// Resolved through the static Xamarin.Forms DependencyService rather than the injected
			// dependencyService.
			if (Xamarin.Forms.DependencyService.Get<IBiometrics>().DeviceSupportsBiometrics)
			{
				if (IsDue(unsecurePersistentCache.NextShowBiometricsRegistrationDateTime))
				{
					return new Errorable<Page>(new BiometricRegistrationPage());
				}
			}

			if (IsDue(unsecurePersistentCache.NextShowPushNotificationRegistrationDateTime))
			{
				return new Errorable<Page>(new PushNotificationRegistrationPage());
			}

			if (actionType != null)
			{
				// The pending action is cleared only after its page has been built, and only on
				// this logged-in path.
				var nextPage = await dependencyService.Get<PushNotificationHelper>().GetPageAsync(actionType, actionKey, actionLink, Navigation);

				unsecurePersistentCache.ActionType = null;
				unsecurePersistentCache.ActionKey = null;
				unsecurePersistentCache.ActionLink = null;
				unsecurePersistentCache.Flush();

				return nextPage;
			}

			return new Errorable<Page>(new HomePage());
		}

		/// <summary>
		/// A null date is never due. Example: a stored date of yesterday is due, so its page is
		/// shown, while a future date or no date skips that step.
		/// </summary>
		internal static bool IsDue(DateTime? due)
		{
			return due != null && DateTime.Now > due.Value;
		}
	}
}
