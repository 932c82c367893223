/*
 * Supplies mock-environment endpoints and keys through IAppConfig, resolving ApiUri at
 * construction the same way the other environment configs do.
 */
using System.Threading.Tasks;
using GALNONIX.Mobile.Shared;
using GALNONIX.Mobile.Shared.Config;

namespace GALNONIX.Mobile.TorbeMex.Config
{
    public class MockAppConfig : IAppConfig
    {
        public MockAppConfig()
        {
            // Any exception from the awaited helper surfaces here wrapped in an
            // AggregateException, because .Result rethrows that way.
            this.ApiUri = Task.Run(async () => await AppConfigHelper.GetApiFromWebAsync(this)).Result;
        }

        public System.Uri ApiUri { get; private set; }

        /// <summary>
        /// Unlike the other configs, this and VersionJsonUri use the host NoApiOnlyMockData.
        /// </summary>
        public System.Uri DefaultApiUri => new System.Uri("https://NoApiOnlyMockData/");

        public System.Uri HaOrgUri => new System.Uri("https://mock.memberportal.example/");

        public System.Uri MedicareUri => new System.Uri("https://mock-medicare.memberportal.example/");

        public System.Uri VersionJsonUri => new System.Uri("https://NoApiOnlyMockData/version.txt");

        public string AndroidMobileCenterKey => "ANDROID_APP_CENTER_KEY_DEV";

        public string IOsMobileCenterKey => "IOS_APP_CENTER_KEY_DEV";
    }
}
