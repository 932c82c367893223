/*
 * String names for four claims: a user id, one member number, a list of member numbers and a
 * password expiration.
 */
namespace GALNONIX.Api.Contracts.Constants
{
    public static class Constants
    {
        public static class ClaimNames
        {
            public const string UserId = "user_id";
            public const string MemberNumber = "member_number";
            public const string MemberNumbers = "member_numbers";
            public const string PasswordExpiration = "password_expiration";
        }
    }
}
