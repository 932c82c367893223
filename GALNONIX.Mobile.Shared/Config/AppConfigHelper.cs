/*
 * Resolves the API base address: an environment override or the configured default, replaced by
 * the entry of a downloaded version document that matches the running platform and app version.
 * Any failure in fetching or parsing keeps the earlier address.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using GALNONIX.Mobile.Shared.Models;
using GALNONIX.Mobile.Shared.Services;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace GALNONIX.Mobile.Shared.Config
{
	public static class AppConfigHelper
	{
		public static async Task<Uri> GetApiFromWebAsync(this IAppConfig appConfig)
		{
			var setting = Environment.GetEnvironmentVariable("TORBEMEX_API_URI");
			var api = string.IsNullOrEmpty(setting) ? appConfig.DefaultApiUri : new Uri(setting);

			try
			{
				// With an override, version.txt is resolved relative to it, so if the override has
				// no trailing slash, version.txt replaces its last path segment.
				var json = await GetJson(string.IsNullOrEmpty(setting) ? appConfig.VersionJsonUri : new Uri(api, "version.txt"));
				api = GetApiFromJson(json, api);
			}
			catch (Exception) { }

			return api;
		}

		public static Uri GetApiFromJson(string json, Uri defaultApiUri)
		{
			var versionJson = JsonConvert.DeserializeObject<TorbeMexVersions>(json);
			if (versionJson == null)
				return defaultApiUri;

			List<TorbeMexVersion> appVersions;
			// Only the exact strings Android or iOS pick a list; any other value, or a missing
			// device service, returns the default.
			switch (DependencyService.Get<IDeviceInfo>()?.GetOperatingSystemType())
			{
				case "Android":
					appVersions = versionJson.Android;
					break;
				case "iOS":
					appVersions = versionJson.Ios;
					break;
				default:
					return defaultApiUri;
			}

			if (!appVersions.Any())
				return defaultApiUri;

			var appVersion = new Version(DependencyService.Get<IAppInfo>()?.GetAppVersion());
			var apiUri = GetTorbeMexVersion(appVersions, appVersion)?.Api;

			// Returns null, not the default, when no entry's minimum version is at or below the
			// app version.
			return apiUri == null ? null : new Uri(apiUri);

		}

		/// <summary>
		/// Picks the entry with the highest minimum version not above the app version: minimums
		/// 1.0, 2.0 and 3.0 with app version 2.5 give the 2.0 entry.
		/// </summary>
		private static TorbeMexVersion GetTorbeMexVersion(this List<TorbeMexVersion> torbeMexVersions,
			Version appVersion)
		{
			if (torbeMexVersions == null)
				return null;

			torbeMexVersions = torbeMexVersions.Where(v => v?.MinVersionObject != null)
				.OrderBy(v => v.MinVersionObject, new VersionComparer()).ToList();

			return torbeMexVersions.LastOrDefault(v => appVersion.CompareTo(v.MinVersionObject) >= 0);
		}

		private static async Task<string> GetJson(Uri uri)
		{
			var client = new HttpClient();
			var result = await client.GetAsync(uri);
			return result.IsSuccessStatusCode ? await result.Content.ReadAsStringAsync() : null;
		}

		private class VersionComparer : IComparer<Version>
		{
			public int Compare(Version x, Version y)
			{
				return x.CompareTo(y);
			}
		}
	}
}
