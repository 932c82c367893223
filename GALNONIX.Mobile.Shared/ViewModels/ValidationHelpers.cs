/*
 * Form field checks: blank input gets the required message first, and format rules apply after
 * that, most of them to trimmed text.
 */
using System.Linq;
using GALNONIX.Mobile.Shared.Helpers;
using System.Text.RegularExpressions;

namespace GALNONIX.Mobile.Shared.ViewModels
{
	// Each check returns the message to show under its field, or null when the value is valid.
	public static class ValidationHelpers
	{
		public static string GetRequiredValidationError(object value, string fieldName)
		{
			// Any object is judged by its text; fieldName "MemberNumber" gives "Member Number is
			// required.".
			return string.IsNullOrWhiteSpace(value?.ToString()) ? $"{fieldName.SplitCamelCase()} is required." : null;
		}

		public static string GetEmailValidationError(string email)
		{
			if (string.IsNullOrWhiteSpace(email))
				return "Email is required.";

			return Regex.IsMatch(email.Trim(), @"^[^@\s]+@[^@\s]+\.[^@\s]+$") ? null : "Please enter a valid email address.";
		}

		public static string GetConfirmEmailValidationError(string confirmEmail, string email)
		{
			if (string.IsNullOrWhiteSpace(confirmEmail))
				return "Please confirm your email.";

			// Both sides are trimmed and compared ignoring case.
			return string.Equals(confirmEmail.Trim(), email?.Trim(), System.StringComparison.OrdinalIgnoreCase) ? null : "The emails do not match.";
		}

		public static string GetPasswordValidationError(string password)
		{
			if (string.IsNullOrEmpty(password))
				return "Password is required.";

			if (password.Length < 8)
				return "Password must have at least 8 characters.";

			var hasUpper = password.Any(char.IsUpper);
			var hasLower = password.Any(char.IsLower);
			// Any non-letter counts, spaces and punctuation included: "Abcdefg1" passes, while
			// "abcdefg1" fails for lack of a capital.
			var hasNumberOrSpecial = password.Any(c => !char.IsLetter(c));

			return hasUpper && hasLower && hasNumberOrSpecial ? null : "Password must have at least one uppercase, one lowercase, and one number or special character.";
		}

		public static string GetConfirmPasswordValidationError(string confirmPassword, string password)
		{
			if (string.IsNullOrEmpty(confirmPassword))
				return "Please confirm your password.";

			// An exact, case-sensitive comparison with no trimming.
			return confirmPassword == password ? null : "The passwords do not match.";
		}

		public static string GetPhoneNumberValidationError(string phoneNumber, bool required)
		{
			// Only digits are kept, so "(555) 123-4567" counts as ten.
			var digits = new string((phoneNumber ?? string.Empty).Where(char.IsDigit).ToArray());
			// With no digits at all, an optional blank field passes, but text containing no digits
			// gets the required message.
			if (digits.Length == 0)
				return required || !string.IsNullOrWhiteSpace(phoneNumber) ? "Phone number is required." : null;

			return digits.Length == 10 ? null : "Please enter a 10-digit phone number.";
		}

		public static string GetRecoveryCodeValidationError(string recoveryCode)
		{
			if (string.IsNullOrWhiteSpace(recoveryCode))
				return "Recovery code is required.";

			// Spaces or dashes inside the code make it fail.
			return recoveryCode.Trim().All(char.IsDigit) ? null : "The recovery code has only numbers.";
		}

		public static string GetLengthValidationError(string value, string label, int minimumLength, int maximumLength)
		{
			var length = value?.Trim().Length ?? 0;
			// Uses the trimmed length; with minimumLength 0, an empty value passes.
			if (length == 0 && minimumLength > 0)
				return $"{label} is required.";

			return length < minimumLength || length > maximumLength ? $"{label} must have {minimumLength} to {maximumLength} characters." : null;
		}

		public static string GetMemberNumberValidationError(string memberNumber)
		{
			if (string.IsNullOrWhiteSpace(memberNumber))
				return "Member number is required.";

			// Letters and digits only, so a dash or an inner space fails.
			return memberNumber.Trim().All(char.IsLetterOrDigit) ? null : "Please enter the member number shown on your ID card.";
		}
	}
}
