/*
 * Tests the shared client rules in-process: how RestService turns HTTP failures into user
 * messages, how request objects and QueryBuilder write query strings, how AppConfigHelper picks an
 * API address from a version file, and how UnsecurePersistentCache keeps values across instances.
 * Services come through Xamarin.Forms DependencyService, which is process-wide, so the fakes are
 * steered through static fields. StatusServer gives RestService real HTTP responses whose status
 * code is named by the request path.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using GALNONIX.Api.Notifications.Contracts;
using GALNONIX.Api.Providers.Contracts;
using GALNONIX.Mobile.Shared;
using GALNONIX.Mobile.Shared.Config;
using GALNONIX.Mobile.Shared.Helpers;
using GALNONIX.Mobile.Shared.Services;
using Xamarin.Forms;
using Xunit;

namespace TorbeMex.Tests
{
    public class SharedRulesTests
    {
        [Fact]
        public async Task RestServiceMapsErrorResponsesToWhatTheUserIsTold()
        {
            // The cache and analytics types are registered before RestService is built, so
            // anything that resolves them through DependencyService during a call finds an
            // implementation.
            DependencyService.Register<InMemoryCache>();
            DependencyService.Register<Analytics>();
            using var server = new StatusServer();
            var rest = new RestService(server.Uri);

            // The 400 body holds two messages under Email, and the expected text is both of them
            // joined by one space.
            var badRequest = await rest.GetAsync<object>("400", false);
            Assert.Equal("Email is already in use. Try another.", badRequest.UserFriendlyError);
            Assert.False(badRequest.IsUnauthorizedError);

            var unauthorized = await rest.PostAsync<object>("401");
            Assert.True(unauthorized.IsUnauthorizedError);
            Assert.Equal("Your session ended. Please try logging in again.", unauthorized.UserFriendlyError);

            var notFound = await rest.DeleteAsync<object>("404");
            Assert.StartsWith("Information could not be found.", notFound.UserFriendlyError);
            Assert.False(notFound.IsUnauthorizedError);

            // 409 has no mapping, so the call throws instead of returning a result. The message is
            // the reason phrase the listener sent for that status.
            var unmapped = await Assert.ThrowsAsync<Exception>(() => rest.GetAsync<object>("409", false));
            Assert.Equal("Conflict", unmapped.Message);

            // The port from FreePort has no listener here, so no status code is ever received, and
            // that case maps to the unavailable message.
            var offline = await new RestService(new Uri($"http://127.0.0.1:{ApiServer.FreePort()}/")).GetAsync<object>("members", false);
            Assert.StartsWith("The service was unavailable; please check your internet connection", offline.UserFriendlyError);
        }

        [Fact]
        public void QueriesNameEachValueByItsOwnNameAndCarryTheSessionsToken()
        {
            // The enum is written by its name, EaN, not by its number.
            Assert.Equal("Id=7&IdType=EaN", new MessageId { Id = 7, IdType = IdType.EaN }.ToQueryString());
            Assert.Contains("ParticipationType=Unset", new SearchRequestV2 { ParticipationType = ParticipationType.Unset }.ToQueryString());

            DependencyService.Register<ISession, FakeSession>();
            // DependencyService.Get returns one shared instance by default, so the token set here
            // is the one the builder reads.
            DependencyService.Get<ISession>().AccessToken = "t0k3n";
            Assert.Equal("claims?token=t0k3n&year=2026", new QueryBuilder("claims").AddParameter("year", "2026").ToString());
        }

        [Fact]
        public void VersionFileChoosesTheApiForThePlatformAndAppVersion()
        {
            // DependencyService creates the fakes itself, so the test reaches them through their
            // static Os and Version fields.
            DependencyService.Register<IDeviceInfo, FakeDevice>();
            DependencyService.Register<IAppInfo, FakeApp>();
            var fallback = new Uri("https://default.example/");
            var json = @"{ ""Android"": [ { ""Api"": ""https://a1.example/"", ""MinVersion"": ""1.0"" }, { ""Api"": ""https://a2.example/"", ""MinVersion"": ""2.5.0"" } ],
                           ""Ios"": [ { ""Api"": ""https://i1.example/"", ""MinVersion"": ""3.0"" } ] }";

            // Worked case: 2.4.9 is at least 1.0 but below 2.5.0, so the first Android entry wins.
            // 2.10 is compared part by part, and ten is above five, so it reaches the 2.5.0 entry,
            // which a plain string comparison would not.
            FakeDevice.Os = "Android";
            FakeApp.Version = "2.4.9";
            Assert.Equal(new Uri("https://a1.example/"), AppConfigHelper.GetApiFromJson(json, fallback));
            FakeApp.Version = "2.10";
            Assert.Equal(new Uri("https://a2.example/"), AppConfigHelper.GetApiFromJson(json, fallback));

            // The device reports "iOS" while the key is "Ios", and that list is still used.
            // Version 2.10 is below its only entry's 3.0, so the result is null rather than the
            // fallback.
            FakeDevice.Os = "iOS";
            Assert.Null(AppConfigHelper.GetApiFromJson(json, fallback));
            FakeApp.Version = "3.0";
            Assert.Equal(new Uri("https://i1.example/"), AppConfigHelper.GetApiFromJson(json, fallback));

            FakeDevice.Os = "Windows";
            // A platform with no list in the file gets the fallback address.
            Assert.Equal(fallback, AppConfigHelper.GetApiFromJson(json, fallback));
        }

        [Fact]
        public void StoredFlagsSurviveARestart()
        {
            // A fresh folder for each run, named from a hyphen-free GUID, keeps files from earlier
            // runs out of the flags.
            var folder = Path.Combine(Path.GetTempPath(), "torbemex-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("TORBEMEX_STORAGE", folder);
            var nextPrompt = new DateTime(2031, 5, 6, 7, 8, 9);

            var before = new UnsecurePersistentCache();
            Assert.False(before.SkipIntroPage);
            before.SkipIntroPage = true;
            before.UseBiometrics = true;
            before.LastKnownActiveUserId = 42;
            before.NextShowBiometricsRegistrationDateTime = nextPrompt;
            before.NextVerifyEmailDateTime = null;
            // After Flush, the second instance has only the folder to load from. The null date
            // must come back as null, not as a default date.
            before.Flush();

            var after = new UnsecurePersistentCache();
            Assert.True(after.SkipIntroPage);
            Assert.True(after.UseBiometrics);
            Assert.Equal(42, after.LastKnownActiveUserId);
            Assert.Equal(nextPrompt, after.NextShowBiometricsRegistrationDateTime);
            Assert.Null(after.NextVerifyEmailDateTime);
        }

        public class FakeDevice : IDeviceInfo
        {
            public static string Os;
            public string GetUniqueIdentifier() => "test";
            public string GetDeviceModel() => "test";
            public string GetOperatingSystemVersion() => "1";
            public string GetOperatingSystemSdkVersion() => "1";
            public string GetOperatingSystemType() => Os;
            public bool IsIPad() => false;
        }

        public class FakeSession : ISession
        {
            public int? ActiveUserId { get; set; }
            public string AccessToken { get; set; }
            public string CurrentEmail { get; set; }
            public void Clear() => AccessToken = null;
        }

        public class FakeApp : IAppInfo
        {
            public static string Version;
            public string AppName => "TorbeMex";
            public string GetAppVersion() => Version;
        }

        // Answers each request with the status code named by its path.
        sealed class StatusServer : IDisposable
        {
            readonly HttpListener listener = new HttpListener();

            public StatusServer()
            {
                Uri = new Uri($"http://127.0.0.1:{ApiServer.FreePort()}/");
                listener.Prefixes.Add(Uri.ToString());
                listener.Start();
                // Serve is started without being awaited, so the constructor returns as soon as
                // the listener is accepting requests.
                Task.Run(Serve);
            }

            public Uri Uri { get; }

            async Task Serve()
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    // Dispose closes the listener, which makes GetContextAsync throw, and the
                    // catch ends the loop.
                    try { context = await listener.GetContextAsync(); } catch { return; }
                    // The path "/409" trims to "409", which becomes the status code. Only 400 also
                    // gets a JSON body that maps a field name to its messages.
                    var status = int.Parse(context.Request.Url.AbsolutePath.Trim('/'));
                    context.Response.StatusCode = status;
                    if (status == 400)
                    {
                        var body = Encoding.UTF8.GetBytes(@"{""Email"":[""Email is already in use."", ""Try another.""]}");
                        context.Response.OutputStream.Write(body, 0, body.Length);
                    }
                    // Closing the response sends it, and the client's call completes.
                    context.Response.Close();
                }
            }

            public void Dispose() => listener.Close();
        }
    }
}
