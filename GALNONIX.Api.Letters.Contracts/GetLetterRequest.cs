/*
 * Holds what a caller sends to ask for a letter: a source, a letter request id, a user id and an
 * optional member number.
 */
namespace GALNONIX.Api.Letters.Contracts
{
    public class GetLetterRequest
    {
        public GetLetterRequest()
        {
        }

        /// <summary>
        /// memberNumber defaults to null, so callers without one can pass only the first three
        /// arguments.
        /// </summary>
        public GetLetterRequest(string source, string letterRequestId, int userId, string memberNumber = null)
        {
            Source = source;
            LetterRequestId = letterRequestId;
            UserId = userId;
            MemberNumber = memberNumber;
        }

        public string Source { get; set; }

        public string LetterRequestId { get; set; }

        public int UserId { get; set; }

        public string MemberNumber { get; set; }
    }
}
