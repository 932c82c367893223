/*
 * Wraps a single HttpClient so that offline and cancelled requests come back as ordinary responses
 * instead of exceptions. Each verb first checks Xamarin.Essentials connectivity and, with no
 * network access, returns a 503 without touching the network. Otherwise it wraps the HttpClient
 * call in a local function and runs it through HandleCancellableAsync, which turns cancellation
 * into a 408. Headers and the bearer token set on an instance apply to every later request it
 * sends, and Dispose disposes the inner client.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace GALNONIX.Mobile.Shared.Services
{
    public class CustomHttpClient : IDisposable
    {
        private readonly HttpClient httpClient = new HttpClient();

        public virtual System.Net.Http.Headers.HttpRequestHeaders DefaultRequestHeaders => httpClient.DefaultRequestHeaders;

        public virtual void SetBearerToken(string token)
        {
            // The IdentityModel extension sets the Authorization header on the inner client's
            // default headers to the Bearer scheme with this token.
            httpClient.SetBearerToken(token);
        }

        public virtual Task<HttpResponseMessage> GetAsync(string requestUri)
        {
            // The made-up 503 carries no server content; RestService maps 503 to its
            // check-your-connection message.
            if (Connectivity.NetworkAccess == NetworkAccess.None)
            {
                return Task.FromResult(new HttpResponseMessage(HttpStatusCode.ServiceUnavailable));
            }

            async Task<HttpResponseMessage> Function(CancellationToken token)
            {
                return await httpClient.GetAsync(requestUri, token);
            }

            return HandleCancellableAsync(Function);
        }

        public virtual Task<HttpResponseMessage> PostAsync(string requestUri, HttpContent content)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.None)
            {
                return Task.FromResult(new HttpResponseMessage(HttpStatusCode.ServiceUnavailable));
            }

            async Task<HttpResponseMessage> Function(CancellationToken token)
            {
                return await httpClient.PostAsync(requestUri, content, token);
            }

            return HandleCancellableAsync(Function);
        }

        public virtual Task<HttpResponseMessage> DeleteAsync(string requestUri)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.None)
            {
                return Task.FromResult(new HttpResponseMessage(HttpStatusCode.ServiceUnavailable));
            }


            async Task<HttpResponseMessage> Function(CancellationToken token)
            {
                return await httpClient.DeleteAsync(requestUri, token);
            }

            return HandleCancellableAsync(Function);
        }

        public void Dispose()
        {
            httpClient?.Dispose();
        }

        private async Task<HttpResponseMessage> HandleCancellableAsync(Func<CancellationToken, Task<HttpResponseMessage>> function)
        {
            // This source is never cancelled, so token.IsCancellationRequested stays false. The
            // first filter therefore catches every OperationCanceledException, such as the one
            // HttpClient raises when its own timeout elapses, and returns 408.
            using (var cts = new CancellationTokenSource())
            {
                var token = cts.Token;

                try
                {
                    return await function(token);
                }
                catch (OperationCanceledException) when (!token.IsCancellationRequested)
                {
                    return new HttpResponseMessage(HttpStatusCode.RequestTimeout);
                }
                catch (Exception e)
                {
                    // Other exceptions are matched on their message text. Any exception whose
                    // message has neither spelling of the word goes on to the caller.
                    if (e.Message.Contains("Cancelled") || e.Message.Contains("Canceled"))
                    {
                        // iOS is a disappointing Debbie-downer and doesn't throw OperationCanceledException when the request times out!

                        // if you don't handle the exception, XF can miss it even if the async method is within a try-catch
                        // https://forums.xamarin.com/discussion/81209/empty-catch-in-main-thread
                        return new HttpResponseMessage(HttpStatusCode.RequestTimeout);
                    }

                    throw;
                }
            }
        }
    }
}
