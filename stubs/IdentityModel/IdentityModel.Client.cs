// Stand-in for IdentityModel 3.x written for this project: the 3.x client types the app calls, handing the work to IdentityModel 4.3.0.
extern alias IM4;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;
using V4 = IM4::IdentityModel.Client;

namespace IdentityModel.Client
{
    /// <summary>
    /// Offers the 3.x-shaped discovery, password-grant token and user info clients by handing each
    /// call to IdentityModel 4.3.0 and copying its result into a 3.x-shaped response. Each client
    /// builds its own HttpClient on the handler it is given, or on a new HttpClientHandler when
    /// none is given, and disposes it with itself. A discovery document's endpoints, a token
    /// response's tokens and a user info response's claims are copied only when the 4.3.0 response
    /// reports no error. Otherwise they stay null, or empty for the claims.
    /// </summary>
    public enum ResponseErrorType
    {
        None,
        Protocol,
        Http,
        Exception,
        PolicyViolation
    }

    /// <summary>What 3.x checked about a discovery document; the same defaults as 3.x (and 4.3.0).</summary>
    public class DiscoveryPolicy
    {
        public string Authority { get; set; } = "";
        public bool RequireHttps { get; set; } = true;
        public bool AllowHttpOnLoopback { get; set; } = true;
        public bool ValidateIssuerName { get; set; } = true;
        public bool ValidateEndpoints { get; set; } = true;
        public bool RequireKeySet { get; set; } = true;
    }

    /// <summary>Base of the 3.x token and user info responses: the state of a 4.3.0 ProtocolResponse.</summary>
    public abstract class Response
    {
        protected Response(V4.ProtocolResponse inner)
        {
            Raw = inner.Raw;
            Exception = inner.Exception;
            ErrorType = Map(inner.ErrorType);
            Error = ErrorType == ResponseErrorType.None ? null : inner.Error;
            // 4.3.0 reads these from HttpResponse, which is null when the call failed with an exception.
            HttpStatusCode = inner.HttpResponse?.StatusCode ?? default(HttpStatusCode);
            HttpErrorReason = inner.HttpResponse?.ReasonPhrase;
        }

        public string Raw { get; }
        public bool IsError => ErrorType != ResponseErrorType.None || !string.IsNullOrEmpty(Error);
        public ResponseErrorType ErrorType { get; }
        public HttpStatusCode HttpStatusCode { get; }
        public string HttpErrorReason { get; }
        public Exception Exception { get; }
        public string Error { get; }

        internal static ResponseErrorType Map(V4.ResponseErrorType type)
        {
            switch (type)
            {
                case V4.ResponseErrorType.Protocol: return ResponseErrorType.Protocol;
                case V4.ResponseErrorType.Http: return ResponseErrorType.Http;
                case V4.ResponseErrorType.Exception: return ResponseErrorType.Exception;
                case V4.ResponseErrorType.PolicyViolation: return ResponseErrorType.PolicyViolation;
                default: return ResponseErrorType.None;
            }
        }
    }

    public class DiscoveryResponse
    {
        internal DiscoveryResponse(V4.DiscoveryDocumentResponse inner)
        {
            Raw = inner.Raw;
            Exception = inner.Exception;
            ErrorType = Response.Map(inner.ErrorType);
            Error = ErrorType == ResponseErrorType.None ? null : inner.Error;
            StatusCode = inner.HttpResponse?.StatusCode ?? default(HttpStatusCode);
            if (!inner.IsError)
            {
                Issuer = inner.Issuer;
                TokenEndpoint = inner.TokenEndpoint;
                UserInfoEndpoint = inner.UserInfoEndpoint;
                AuthorizeEndpoint = inner.AuthorizeEndpoint;
                JwksUri = inner.JwksUri;
            }
        }

        public string Raw { get; }
        public bool IsError => ErrorType != ResponseErrorType.None || !string.IsNullOrEmpty(Error);
        public ResponseErrorType ErrorType { get; }
        public HttpStatusCode StatusCode { get; }
        public Exception Exception { get; }
        public string Error { get; }
        public string Issuer { get; }
        public string AuthorizeEndpoint { get; }
        public string TokenEndpoint { get; }
        public string UserInfoEndpoint { get; }
        public string JwksUri { get; }
    }

    public class DiscoveryClient : IDisposable
    {
        private readonly HttpClient client;

        public DiscoveryClient(string authority, HttpMessageHandler innerHandler = null)
        {
            client = new HttpClient(innerHandler ?? new HttpClientHandler());
            Url = authority ?? throw new ArgumentNullException(nameof(authority));
        }

        public string Url { get; }
        public DiscoveryPolicy Policy { get; set; } = new DiscoveryPolicy();

        public async Task<DiscoveryResponse> GetAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            var policy = new V4.DiscoveryPolicy
            {
                Authority = Policy.Authority,
                RequireHttps = Policy.RequireHttps,
                AllowHttpOnLoopback = Policy.AllowHttpOnLoopback,
                ValidateIssuerName = Policy.ValidateIssuerName,
                ValidateEndpoints = Policy.ValidateEndpoints,
                RequireKeySet = Policy.RequireKeySet
            };
            // 4.3.0 lets plain http through only for "localhost" and "127.0.0.1"; any loopback authority is let through here.
            if (Uri.TryCreate(Url, UriKind.Absolute, out var uri) && uri.IsLoopback)
                policy.RequireHttps = false;

            var inner = await V4.HttpClientDiscoveryExtensions.GetDiscoveryDocumentAsync(
                client, new V4.DiscoveryDocumentRequest { Address = Url, Policy = policy }, cancellationToken).ConfigureAwait(false);
            return new DiscoveryResponse(inner);
        }

        public void Dispose() => client.Dispose();
    }

    public class TokenResponse : Response
    {
        internal TokenResponse(V4.TokenResponse inner) : base(inner)
        {
            if (inner.IsError)
            {
                ErrorDescription = inner.ErrorDescription;
                return;
            }
            AccessToken = inner.AccessToken;
            IdentityToken = inner.IdentityToken;
            RefreshToken = inner.RefreshToken;
            TokenType = inner.TokenType;
            ExpiresIn = inner.ExpiresIn;
        }

        public string AccessToken { get; }
        public string IdentityToken { get; }
        public string RefreshToken { get; }
        public string TokenType { get; }
        public int ExpiresIn { get; }
        public string ErrorDescription { get; }
    }

    public class TokenClient : IDisposable
    {
        internal readonly HttpClient Client;

        public TokenClient(string address, string clientId, HttpMessageHandler innerHandler)
        {
            Address = address ?? throw new ArgumentNullException(nameof(address));
            ClientId = clientId;
            Client = new HttpClient(innerHandler ?? new HttpClientHandler());
        }

        public string Address { get; }
        public string ClientId { get; }

        public void Dispose() => Client.Dispose();
    }

    public static class TokenClientExtensions
    {
        /// <summary>The password grant; like 3.x, the client id goes in the body and no secret is sent.</summary>
        public static async Task<TokenResponse> RequestResourceOwnerPasswordAsync(this TokenClient client, string userName, string password,
            string scope = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            var inner = await V4.HttpClientTokenRequestExtensions.RequestPasswordTokenAsync(client.Client, new V4.PasswordTokenRequest
            {
                Address = client.Address,
                ClientId = client.ClientId,
                ClientCredentialStyle = V4.ClientCredentialStyle.PostBody,
                UserName = userName,
                Password = password,
                Scope = scope
            }, cancellationToken).ConfigureAwait(false);
            return new TokenResponse(inner);
        }
    }

    public class UserInfoResponse : Response
    {
        internal UserInfoResponse(V4.UserInfoResponse inner) : base(inner)
        {
            Claims = inner.IsError ? Enumerable.Empty<Claim>() : inner.Claims.ToList();
        }

        public IEnumerable<Claim> Claims { get; }
    }

    public class UserInfoClient : IDisposable
    {
        private readonly HttpClient client;

        public UserInfoClient(string endpoint, HttpMessageHandler innerHandler = null)
        {
            Endpoint = endpoint ?? throw new ArgumentNullException(nameof(endpoint));
            client = new HttpClient(innerHandler ?? new HttpClientHandler());
        }

        public string Endpoint { get; }

        public async Task<UserInfoResponse> GetAsync(string token, CancellationToken cancellationToken = default(CancellationToken))
        {
            var inner = await V4.HttpClientUserInfoExtensions.GetUserInfoAsync(
                client, new V4.UserInfoRequest { Address = Endpoint, Token = token }, cancellationToken).ConfigureAwait(false);
            return new UserInfoResponse(inner);
        }

        public void Dispose() => client.Dispose();
    }
}

namespace System.Net.Http
{
    // In 3.x this extension lives in System.Net.Http, so callers need no IdentityModel using.
    public static class HttpClientExtensions
    {
        public static void SetBearerToken(this HttpClient client, string token) =>
            IM4::IdentityModel.Client.AuthorizationHeaderExtensions.SetBearerToken(client, token);
    }
}
