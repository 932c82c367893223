/*
 * Holds one ID card request outcome.
 */
namespace GALNONIX.Api.Members.Contracts.Operations
{
    public class RequestIdCardResultWrapper
    {
        public RequestIdCardResultWrapper(RequestIdCardResult result)
        {
            this.Result = result;
        }

        /// <summary>
        /// The parameterless constructor starts at Unknown, so an unset result is never read as
        /// Success.
        /// </summary>
        public RequestIdCardResultWrapper() : this (RequestIdCardResult.Unknown)
        {
        }

        public RequestIdCardResult Result { get; set; }
    }
}
