/*
 * These are plain data shapes for identity calls, with no logic of their own. There is a login
 * result holding an access token and its expiry. There are requests to register a member, change
 * an email or a password, start and finish a password reset, and add and confirm a recovery phone.
 * There is also a recovery phone's state, with the choices of reset method and wireless carrier.
 * Several requests carry a current password and a second copy of the new value to confirm, and
 * comparing those copies is left to whoever handles the request.
 */
using System;

namespace GALNONIX.Api.Identity.Contracts
{
    public class LoginResultModel
    {
        public string AccessToken { get; set; }
        public DateTime AccessTokenExpiration { get; set; }
    }

    public enum PasswordResetMethod
    {
        /// <summary>
        /// Unknown comes first, so it is the value 0, which a request carries when it leaves the
        /// method unset.
        /// </summary>
        Unknown,
        Email,
        Sms
    }

    public enum WirelessCarrier
    {
        /// <summary>
        /// ATT is the value 0, so a carrier left at its default reads as ATT, not as no carrier.
        /// </summary>
        ATT,
        Sprint,
        TMobile,
        Verizon
    }

    public class RecoveryPhoneInfo
    {
        public string PhoneNumber { get; set; }
        public WirelessCarrier Carrier { get; set; }
        /// <summary>
        /// The three dates are nullable and IsConfirmed defaults to false, so a new instance
        /// records no request, confirmation or expiry.
        /// </summary>
        public DateTime? RequestedDateUtc { get; set; }
        public DateTime? ConfirmedDateUtc { get; set; }
        public DateTime? ExpirationDateUtc { get; set; }
        public bool IsConfirmed { get; set; }
    }

    public class MobileAddRecoveryPhoneRequest
    {
        public string Email { get; set; }
        public string CurrentPassword { get; set; }
        public string PhoneNumber { get; set; }
        public WirelessCarrier Carrier { get; set; }
    }

    public class MobileConfirmRecoveryPhoneRequest
    {
        public string Email { get; set; }
        public string RecoveryCode { get; set; }
    }

    public class MobileChangeEmailRequest
    {
        public string Password { get; set; }
        public string CurrentEmail { get; set; }
        public string NewEmail { get; set; }
        public string ConfirmEmail { get; set; }
    }

    public class MobileChangePasswordRequest
    {
        public string Email { get; set; }
        public string OldPassword { get; set; }
        public string NewPassword { get; set; }
        public string ConfirmPassword { get; set; }
    }

    public class InitializeResetRequest
    {
        public string Email { get; set; }
        public PasswordResetMethod PasswordResetMethod { get; set; }
    }

    public class ResetRequest
    {
        public string Token { get; set; }
        public string Password { get; set; }
        public string ConfirmPassword { get; set; }
    }

    public class RegisterMemberRequest
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string ConfirmEmail { get; set; }
        public string MemberNumber { get; set; }
        public DateTime? DateOfBirth { get; set; }
        public string Password { get; set; }
        public string ConfirmPassword { get; set; }
        public bool AgreementAccepted { get; set; }
        public string Brand { get; set; }
    }

    public class RegistrationResult
    {
    }
}
