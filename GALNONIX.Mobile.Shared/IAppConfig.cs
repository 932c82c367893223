/*
 * Endpoints and per-platform keys; DefaultApiUri and VersionJsonUri feed the API lookup in
 * AppConfigHelper.
 */
using System;

namespace GALNONIX.Mobile.Shared
{
	public interface IAppConfig
	{
		Uri ApiUri { get; }
		Uri DefaultApiUri { get; }
		Uri HaOrgUri { get; }
		Uri MedicareUri { get; }
		Uri VersionJsonUri { get; }
		string AndroidMobileCenterKey { get; }
		string IOsMobileCenterKey { get; }
	}
}
