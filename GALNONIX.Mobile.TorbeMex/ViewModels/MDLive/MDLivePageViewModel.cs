/*
 * Builds the single-sign-on address for an embedded page. It joins the configured organization
 * base URI with the session's access token, active member number and active user id as query
 * values.
 */
using Xamarin.Forms;
using GALNONIX.Mobile.Shared;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.MDLive
{
	public class MDLivePageViewModel : BaseNavBarViewModel
	{

        private string ssoUrl;
        public string SsoUrl
        {
            get { return ssoUrl; }
            set { SetProperty(ref ssoUrl, value); }
        }
        
        private readonly IAppConfig appConfig = DependencyService.Get<IAppConfig>();
        private readonly string accessToken = DependencyService.Get<Session>()?.AccessToken;
		private readonly string memberNumber = DependencyService.Get<Session>()?.ActiveMemberNumber;
		private readonly int? userId = DependencyService.Get<Session>()?.ActiveUserId;

		public MDLivePageViewModel()
		{
			// If there is no session, these values are null and interpolate as empty strings. The
			// userName parameter carries the user id.
			var querystring = $@"?accessToken={accessToken}&memberNumber={memberNumber}&userName={userId}";

            ssoUrl = $@"{appConfig.HaOrgUri}Members/MDLive/Mobile{querystring}";
        }
    }
}
