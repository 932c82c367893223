/*
 * Extension methods that turn IdentityModel response errors into the app's IError shape and read
 * values from claim lists. The two response overloads pass the error flag, type, status code and
 * exception to the general overload. That overload maps HTTP errors to their status code and
 * exceptions to Service Unavailable, and throws for protocol or policy errors. Claim lookups match
 * the claim type case-insensitively and pass what they find to a caller-supplied conversion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Claims;
using IdentityModel.Client;
using GALNONIX.Mobile.Shared.Helpers;
using GALNONIX.Mobile.Shared.Models;
using GALNONIX.Mobile.Shared.Services;

namespace GALNONIX.Mobile.TorbeMex.Services
{
    public static class ServiceHelpers
    {
        public static void InjectErrorFrom<T>(this T obj, DiscoveryResponse response) where T : IError
        {
            obj.InjectErrorFrom(response.IsError, response.ErrorType, response.StatusCode, response.Exception);
        }

        public static void InjectErrorFrom<T>(this T obj, Response response) where T : IError
        {
            obj.InjectErrorFrom(response.IsError, response.ErrorType, response.HttpStatusCode, response.Exception);
        }

        public static void InjectErrorFrom<T>(this T obj, bool isError, ResponseErrorType errorType, HttpStatusCode httpStatusCode, Exception exception) where T : IError
        {
            // A response without an error leaves obj untouched.
            if (!isError) return;

            switch (errorType)
            {
                case ResponseErrorType.Http:
                    RestService.PopulateError(new ServiceCallException(httpStatusCode), obj);
                    break;

                // An exception carries no HTTP status, so it is reported as 503 Service
                // Unavailable.
                case ResponseErrorType.Exception:
                    RestService.PopulateError(new ServiceCallException(HttpStatusCode.ServiceUnavailable), obj);
                    break;

                case ResponseErrorType.Protocol:
                case ResponseErrorType.PolicyViolation:
                    // Nothing is written to obj; the name of the error type becomes the exception
                    // message.
                    throw new Exception(errorType.ToString());

                // Any other error type leaves obj without error details.
                default:
                    break;
            }
        }

        /// <summary>
        /// Copies only the unauthorized flag and the user-friendly text, overwriting obj's values,
        /// and returns obj so calls can be chained.
        /// </summary>
        public static T InjectErrorFrom<T>(this T obj, IError error) where T : IError
        {
            obj.IsUnauthorizedError = error.IsUnauthorizedError;
            obj.UserFriendlyError = error.UserFriendlyError;
            return obj;
        }

        public static string GetClaim(this IEnumerable<Claim> claims, string subject)
        {
            // Returns the raw claim value, or null when there is none.
            return claims.GetClaim(subject, s => s);
        }

        public static T GetClaim<T>(this IEnumerable<Claim> claims, string subject, Func<string, T> conversion)
        {
            // With a null list or no match, the conversion receives null, so it must accept null;
            // only the first match is used.
            var value = claims?.FirstOrDefault(c => c.Type?.Equals(subject, StringComparison.OrdinalIgnoreCase) == true)?.Value;
            return conversion.Invoke(value);
        }

        public static IEnumerable<T> GetClaims<T>(this IEnumerable<Claim> claims, string subject, Func<IEnumerable<string>, IEnumerable<T>> conversion)
        {
            // With a null list the conversion receives null; otherwise it gets every matching
            // value in order, possibly none.
            var values = claims?.Where(c => c.Type?.Equals(subject, StringComparison.OrdinalIgnoreCase) == true)?.Select(c => c.Value);
            return conversion.Invoke(values);
        }
    }
}
