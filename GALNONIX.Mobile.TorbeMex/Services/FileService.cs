/*
 * Downloads a file from a URI into one local-storage folder and returns its local path, optionally
 * reusing an earlier download until its expiration passes. DownloadFileAsync checks a dictionary
 * from file name to expiry time held in UnsecurePersistentCache. It returns the stored file when
 * the entry is unexpired and the file exists, and otherwise recreates the file and copies the HTTP
 * response into it. An exception from any step is caught, reported to UserAnalytics and returned
 * as an Errorable with a user-facing message instead of being thrown.
 */
using GALNONIX.Mobile.Shared;
using GALNONIX.Mobile.Shared.Helpers;
using GALNONIX.Mobile.Shared.Models;
using PCLStorage;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.Services
{
    public class FileService
    {
        private readonly UserAnalytics userAnalytics = DependencyService.Get<UserAnalytics>();
        private readonly UnsecurePersistentCache unsecurePersistentCache = DependencyService.Get<UnsecurePersistentCache>();

        public virtual async Task<Errorable<DownloadFileResult>> DownloadFileAsync(Uri uri, string fileName, DateTime? cacheExpiration = null, string accessToken = null)
        {
            try
            {
                var cachedFileExpirations = unsecurePersistentCache.CachedFileExpirations;
                var useCache = cacheExpiration != null;
                // The cache is consulted only when an expiration is passed. The check compares
                // against local DateTime.Now, so an entry expiring a minute from now is used and
                // one that expired a minute ago is not.
                var tryGetFromCache = useCache && cachedFileExpirations.ContainsKey(fileName) && cachedFileExpirations[fileName] > DateTime.Now;

                // An unexpired entry whose file has gone missing falls through to a fresh
                // download.
                var folder = await GetFolder();

                //when within the cache
                if (tryGetFromCache && await folder.CheckExistsAsync(fileName) == ExistenceCheckResult.FileExists)
                {
                    var cachedFile = await folder.GetFileAsync(fileName);
                    return new Errorable<DownloadFileResult>(new DownloadFileResult
                    {
                        FilePath = cachedFile.Path
                    });
                }

                // The entry is dropped before the file is replaced, so if the download throws, no
                // unexpired entry points at a partly written file. The dictionary is assigned back
                // only when something was removed. With a null cacheExpiration, this also discards
                // an earlier cache entry for the same name.
                if (cachedFileExpirations.Remove(fileName))
                    unsecurePersistentCache.CachedFileExpirations = cachedFileExpirations;

                var file = await folder.CreateFileAsync(fileName, CreationCollisionOption.ReplaceExisting);

                using (var stream = await file.OpenAsync(FileAccess.ReadAndWrite))
                {
                    // Disposing the stream after the copy closes the file before its path is
                    // returned.
                    await Download(uri, stream, accessToken);
                }

                if (useCache)
                {
                    // Dictionary.Add throws on a duplicate key, so any existing entry is removed
                    // first.
                    if (cachedFileExpirations.ContainsKey(fileName))
                        cachedFileExpirations.Remove(fileName);

                    cachedFileExpirations.Add(fileName, cacheExpiration.Value);

                    unsecurePersistentCache.CachedFileExpirations = cachedFileExpirations;
                }

                return new Errorable<DownloadFileResult>(new DownloadFileResult
                {
                    FilePath = file.Path
                });
            }
            catch (Exception ex)
            {
                // Every failure, including a cached-file lookup or a rejected download, is
                // recorded under the EobCallFail event along with the message, URI and file name.
                userAnalytics.Track(AnalyticsEvent.EobCallFail, ("error", ex.Message), ("uri", uri.ToString()), ("fileName", fileName));
                return new Errorable<DownloadFileResult>(new DownloadFileResult())
                {
                    UserFriendlyError = $"We're sorry, there's been an error. If you continue to have this problem, contact our Customer Service. ({ex.Message})"
                };
            }
        }

        private static async Task<IFolder> GetFolder()
        {
            // OpenIfExists reuses the folder on later calls instead of failing or replacing it.
            return await FileSystem.Current.LocalStorage.CreateFolderAsync("HaFileDownloads", CreationCollisionOption.OpenIfExists);
        }

        private static async Task Download(Uri uri, System.IO.Stream toStream, string accessToken)
        {
            var httpClient = new HttpClient();

            // Without a token, the request is sent with no Authorization header.
            if (accessToken != null)
                httpClient.SetBearerToken(accessToken);

            using (var stream = await httpClient.GetStreamAsync(uri))
            {
                if (stream == null)
                    throw new Exception($"{uri} stream not found");

                if (stream.CanSeek)
                {
                    // A seekable response of zero bytes or exactly 26357 bytes is rejected with
                    // the same not-found exception. A stream that cannot seek skips this length
                    // check.
                    if (stream.Length == 0 || stream.Length == 26357)
                        throw new Exception($"{uri} stream not found");
                }

                await stream.CopyToAsync(toStream);
            }
        }
    }
}
