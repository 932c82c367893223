/*
 * Three fixed keys in Xamarin.Essentials SecureStorage hold the user name, the password and the
 * password expiry. The cache counts as persisted only when the name and password are both
 * non-empty.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace GALNONIX.Mobile.Shared.Helpers
{
	// The credentials kept for biometric login, in the device's secure storage.
	public class SecurePersistentCache
	{
		const string UserNameKey = "UserName";
		const string PasswordKey = "Password";
		const string PasswordExpirationKey = "PasswordExpiration";

		public async Task SaveCredentials(string login, string password, DateTime passwordExpiration)
		{
			// Writes run one after another, so a failure partway through leaves the earlier keys
			// already stored.
			await SecureStorage.SetAsync(UserNameKey, login);
			await SecureStorage.SetAsync(PasswordKey, password);
			// The round-trip "o" format keeps full precision and the DateTime kind for the parse
			// below.
			await SecureStorage.SetAsync(PasswordExpirationKey, passwordExpiration.ToString("o", CultureInfo.InvariantCulture));
		}

		public Task<string> GetUserName()
		{
			return SecureStorage.GetAsync(UserNameKey);
		}

		public Task<string> GetPassword()
		{
			return SecureStorage.GetAsync(PasswordKey);
		}

		public async Task<bool> GetIsSecureCachePersisted()
		{
			return !string.IsNullOrEmpty(await GetUserName()) && !string.IsNullOrEmpty(await GetPassword());
		}

		public async Task<DateTime?> GetPasswordExpirationDateTime()
		{
			var value = await SecureStorage.GetAsync(PasswordExpirationKey);
			// Missing or unparsable text gives null.
			return DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var expiration) ? expiration : (DateTime?)null;
		}
	}
}
