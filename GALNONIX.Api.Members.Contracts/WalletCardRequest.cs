/*
 * Identifies a user and member for a wallet card request.
 */
namespace GALNONIX.Api.Members.Contracts
{
    public class WalletCardRequest
    {
        /// <summary>
        /// Leaves UserId at 0 and MemberNumber null.
        /// </summary>
        public WalletCardRequest()
        {
        }

        public WalletCardRequest(int userId, string memberNumber)
        {
            UserId = userId;
            MemberNumber = memberNumber;
        }

        public int UserId { get; set; }
        public string MemberNumber { get; set; }
        public PlatformType PlatformType { get; set; }

        public string UserName
        {
            get => UserId.ToString();
            // Setting parses the text into UserId, so "42" reads back as "42"; non-numeric text or
            // null throws.
            set => UserId = int.Parse(value);
        }
    }
}
