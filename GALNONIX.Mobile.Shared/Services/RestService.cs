/*
 * Sends GET, POST and DELETE requests to a base URI and returns each handled outcome as an
 * Errorable<T>. Public calls build the full URL with GetUrl and send through DoHttpRequest, which
 * uses a fresh CustomHttpClient per request and throws ServiceCallException on a non-success
 * status. They then deserialize the JSON body with Newtonsoft. PopulateErrorable wraps that work
 * and turns service-call and network failures into Errorable values whose messages come from
 * PopulateError. GET results go into the InMemoryCache keyed by URL; POST and DELETE bypass it.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using GALNONIX.Mobile.Shared.Models;
using Newtonsoft.Json;
using GALNONIX.Mobile.Shared.Helpers;
using Xamarin.Forms;

namespace GALNONIX.Mobile.Shared.Services
{
    public class RestService
    {
        readonly Uri serviceUri;

        /// <summary>
        /// Read on every request, so it must be set before the call it applies to; an empty value
        /// sends no Authorization header.
        /// </summary>
        public string AccessToken { get; set; }

        /// <summary>
        /// Used when no token expiry is known and when the three-argument GetAsync gets no timeout.
        /// </summary>
        readonly TimeSpan defaultCacheTimeout = TimeSpan.FromDays(1);
        /// <summary>
        /// Resolved from the Xamarin.Forms DependencyService when the instance is created, so an
        /// InMemoryCache must be registered by then.
        /// </summary>
        readonly InMemoryCache cache = DependencyService.Get<InMemoryCache>();
        
        public RestService(Uri serviceUri)
        {
            this.serviceUri = serviceUri;
        }

        public virtual Task<Errorable<T>> GetAsync<T>(string pathAndQuery) where T : class, new()
        {
            // Cache entries live until the access token expires, or for one day when
            // GetAccessTokenValidToUtc yields no date. With a token valid for another 30 minutes,
            // a response is cached for about 30 minutes.
            var cacheTimeout = (AccessToken.GetAccessTokenValidToUtc() ?? DateTime.UtcNow.Add(defaultCacheTimeout)) - DateTime.UtcNow;

            return GetAsync<T>(pathAndQuery, true, cacheTimeout);
        }

        public virtual async Task<Errorable<T>> GetAsync<T>(string pathAndQuery, bool useCache, TimeSpan? cacheTimeout = null) where T : class, new()
        {
            return await PopulateErrorable(async () =>
            {
                string url = GetUrl(pathAndQuery);

                // With useCache false the cache is not read, but the fresh response is still
                // written back below, replacing any older entry for the URL.
                if (useCache)
                {
                    // The key is the full URL with its query, so different query strings are
                    // cached separately.
                    T fromCache = cache.GetRestResponse<T>(url);
                    if (fromCache != null)
                    {
                        return fromCache;
                    }
                }

                string jsonString = await DoHttpRequest(HttpMethod.Get, url);
                T asT = JsonConvert.DeserializeObject<T>(jsonString);

                var validCacheTimeout = cacheTimeout ?? defaultCacheTimeout;

                cache.SetRestResponse<T>(url, asT, validCacheTimeout);

                return asT;
            });
        }

        /// <summary>
        /// The body is data serialized to JSON through JsonContent; the response is neither read
        /// from nor written to the cache.
        /// </summary>
        public Task<Errorable<T>> PostJsonAsync<T>(string pathAndQuery, object data) where T : class, new()
        {
            return DoErrorableAsync<T>(pathAndQuery, HttpMethod.Post, data);
        }

        /// <summary>
        /// Sends a POST with no body.
        /// </summary>
        public Task<Errorable<T>> PostAsync<T>(string pathAndQuery) where T : class, new()
        {
            return DoErrorableAsync<T>(pathAndQuery, HttpMethod.Post, null);
        }

        public virtual Task<Errorable<T>> DeleteAsync<T>(string pathAndQuery) where T : class, new()
        {
            return DoErrorableAsync<T>(pathAndQuery, HttpMethod.Delete, null);
        }

        /// <summary>
        /// Turns a failed status into a user-facing message on result and flags 401 and 403 as
        /// unauthorized errors. Any code not listed, such as 409 Conflict, is tracked as an
        /// HttpException analytics event with the status name. It is then thrown as a plain
        /// Exception whose message is that name.
        /// </summary>
        public static void PopulateError<T>(ServiceCallException ex, T result) where T : IError
        {
            switch (ex.ErrorCode)
            {
                case HttpStatusCode.RequestTimeout: // 408
                    result.UserFriendlyError = "The request timed out; please try again.";
                    break;

                case HttpStatusCode.GatewayTimeout: // 504 ;)
                    result.UserFriendlyError = "The upstream request timed out; please try again.";
                    break;


                case HttpStatusCode.ServiceUnavailable: // 503
                    result.UserFriendlyError = "The service was unavailable; please check your internet connection and try again.";
                    break;

                case HttpStatusCode.BadGateway: // 502
                    result.UserFriendlyError = "There was a gateway error; please try again.";
                    break;

                case HttpStatusCode.ProxyAuthenticationRequired: // 407
                    result.UserFriendlyError = "There was a proxy authentication error; please try again.";
                    break;

                case HttpStatusCode.InternalServerError: // 500
                    result.UserFriendlyError = "There's been a server error. If you continue to have this error, please contact our Customer Service.";
                    break;

                case HttpStatusCode.NotFound: // 404
                    result.UserFriendlyError = "Information could not be found. If you continue to have this error, please contact our Customer Service.";
                    break;

                case HttpStatusCode.Forbidden: // 403
                    result.UserFriendlyError = "You do not have access to this item. If you continue to have this error, please contact our Customer Service.";
                    result.IsUnauthorizedError = true;
                    break;

                case HttpStatusCode.Unauthorized: // 401
                    result.UserFriendlyError = "Your session ended. Please try logging in again.";
                    result.IsUnauthorizedError = true;
                    break;

                case HttpStatusCode.BadRequest: // 400
                    // A 400 shows the message ServiceCallException produced from the response body
                    // when there is one, otherwise the generic text.
                    result.UserFriendlyError = ex.ErrorMessage ?? "There was an error processing this information. Make sure it's correct and try again. If you continue to have this error, please contact our Customer Service.";
                    break;

                default:
                    // Needs an Analytics instance resolvable from DependencyService.
                    Analytics analytics = DependencyService.Get<Analytics>();

                    analytics.Track(AnalyticsEvent.HttpException, Tuple.Create("HttpStatusCode", ex.ErrorCode.ToString()));

                    // When PopulateErrorable calls this, the throw happens inside its catch
                    // clause, so its later catch clause does not see it and it reaches the caller
                    // of the RestService method.
                    throw new Exception(ex.ErrorCode.ToString());
            }
        }

        /// <summary>
        /// Runs work and wraps its value. A ServiceCallException becomes an Errorable with a null
        /// value and the mapped message, and an exception that IsNetworkException recognizes is
        /// handled as a 503. Anything else is rethrown. For example, a failure classed as a network
        /// exception yields the 'service was unavailable' message.
        /// </summary>
        async Task<Errorable<T>> PopulateErrorable<T>(Func<Task<T>> work) where T : class, new()
        {
            Func<ServiceCallException, Errorable<T>> getErrorable = sce =>
            {
                var errorable = new Errorable<T>(null);

                PopulateError(sce, errorable);

                return errorable;
            };

            try
            {
                T result = await work();

                return new Errorable<T>(result);
            }
            catch (ServiceCallException sce)
            {
                return getErrorable(sce);
            }
            catch (Exception e)
            {
                if (e.IsNetworkException())
                {
                    return getErrorable(new ServiceCallException(HttpStatusCode.ServiceUnavailable));
                }

                throw;
            }
        }

        private async Task<Errorable<T>> DoErrorableAsync<T>(string pathAndQuery, HttpMethod httpMethod, object data) where T : class, new()
        {
            return await PopulateErrorable(async () =>
            {
                string url = GetUrl(pathAndQuery);

                // Without data no content is sent; with data the object is serialized as UTF-8
                // JSON.
                var json = data == null ? null : new JsonContent(data);

                string jsonString = await DoHttpRequest(httpMethod, url, json);

                return JsonConvert.DeserializeObject<T>(jsonString);
            });
        }

        /// <summary>
        /// Executes http operation
        /// </summary>
        /// <param name="method">HttpMethod : Get, Post or Delete</param>
        /// <param name="uri">Uri "http://etc"</param>
        /// <param name="content">Value to post</param>
        /// <returns></returns>
        private async Task<string> DoHttpRequest(HttpMethod method, string uri, HttpContent content = null)
        {
            HttpResponseMessage response = null;

            // A new client is created and disposed for each request, so the token and headers set
            // here apply only to this request. The response is read after disposal, which works
            // because HttpClient's default completion option has already buffered the body.
            using (var client = new CustomHttpClient())
            {
                if (!string.IsNullOrEmpty(AccessToken))
                {
                    client.SetBearerToken(AccessToken);
                }

                switch (method)
                {
                    case HttpMethod.Get:
                        response = await client.GetAsync(uri);
                        break;

                    case HttpMethod.Post:
                        // Only POST asks for a JSON response; Accept is cleared first so the
                        // header holds just this one value.
                        client.DefaultRequestHeaders.Accept.Clear();
                        client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                        response = await client.PostAsync(uri, content);

                        break;

                    case HttpMethod.Delete:
                        response = await client.DeleteAsync(uri);
                        break;
                }
            }

            if (response.IsSuccessStatusCode)
            {
                return await response.Content.ReadAsStringAsync();
            }

            // A 400 body is expected to map names to lists of messages. A body of another shape
            // makes DeserializeObject throw, and that exception is raised in place of the
            // ServiceCallException.
            if (response.StatusCode == HttpStatusCode.BadRequest)
            {
                // ex: "{\"Message\":[\"FirstName is required.\"]}"
                string responseJsonString = await response.Content.ReadAsStringAsync();

                var dictionary = JsonConvert.DeserializeObject<Dictionary<string, List<string>>>(responseJsonString);

                throw new ServiceCallException(response.StatusCode, dictionary);
            }

            // Every other failure, including the 503 and 408 that CustomHttpClient makes up,
            // becomes a ServiceCallException carrying only the status code.
            throw new ServiceCallException(response.StatusCode);
        }

        /// <summary>
        /// Joins base and path with one slash, so a base ending in 'api' or in 'api/' both give
        /// 'api/members/5' for 'members/5'. A null base throws.
        /// </summary>
        private string GetUrl(string query)
        {
            if (serviceUri == null)
            {
                throw new Exception("ServiceUri not set");
            }

            if (!serviceUri.AbsoluteUri.EndsWith("/"))
            {
                return serviceUri.AbsoluteUri + "/" + query;
            }
            return serviceUri.AbsoluteUri + query;
        }

        /// <summary>
        /// This private enum hides System.Net.Http.HttpMethod inside the class, which lets
        /// DoHttpRequest switch on constant cases.
        /// </summary>
        enum HttpMethod
        {
            Get,
            Post,
            Delete
        }
    }
}
