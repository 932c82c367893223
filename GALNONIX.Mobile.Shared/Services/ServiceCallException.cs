/*
 * Carries the HTTP status and per-key error lists of a failed service call, and flattens those
 * lists into one message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace GALNONIX.Mobile.Shared.Services
{
    public class ServiceCallException : Exception
    {
        public ServiceCallException() { }
        public ServiceCallException(HttpStatusCode errorCode)
        {
            ErrorCode = errorCode;
        }
        public ServiceCallException(HttpStatusCode errorCode, Dictionary<string, List<string>> errors)
        {
            ErrorCode = errorCode;
            Errors = errors;
        }

        public HttpStatusCode ErrorCode { get; protected set; }
        public Dictionary<string, List<string>> Errors { get; protected set; }

        public string ErrorMessage
        {
            get
            {
                // Joins the messages of all keys with single spaces; null Errors gives null, an
                // empty dictionary gives an empty string.
                var messages = Errors?.SelectMany(e => e.Value).ToList();
                return messages == null ? null : string.Join(" ", messages);
            }
        }

        public override string ToString()
        {
            // Only the status name shows, e.g. NotFound; the error messages are left out.
            return ErrorCode.ToString();
        }

    }

}
