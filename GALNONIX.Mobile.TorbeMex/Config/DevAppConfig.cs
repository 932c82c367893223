/*
 * Supplies development endpoints and per-platform keys through IAppConfig. ApiUri is resolved once
 * at construction by a shared helper, while every other member returns a constant.
 */
using System.Threading.Tasks;
using GALNONIX.Mobile.Shared;
using GALNONIX.Mobile.Shared.Config;

namespace GALNONIX.Mobile.TorbeMex.Config
{
    public class DevAppConfig : IAppConfig
    {
        public DevAppConfig()
        {
            // The constructor blocks on .Result until the helper finishes. Passing this works
            // because the other getters depend on no constructor state.
            this.ApiUri = Task.Run(async () => await AppConfigHelper.GetApiFromWebAsync(this)).Result;
        }

        public System.Uri ApiUri { get; private set; }

        public System.Uri DefaultApiUri => new System.Uri("https://dev-api.memberportal.example/");

        public System.Uri HaOrgUri => new System.Uri("https://dev.memberportal.example/");

        public System.Uri MedicareUri => new System.Uri("https://dev-medicare.memberportal.example/");

        public System.Uri VersionJsonUri => new System.Uri("https://dev-api.memberportal.example/version.txt");

        public string AndroidMobileCenterKey => "ANDROID_APP_CENTER_KEY_DEV";

        public string IOsMobileCenterKey => "IOS_APP_CENTER_KEY_DEV";
    }
}
