/*
 * Extension helpers for text, JWTs, exceptions and ages, plus RelationshipHelper, which turns free
 * text into a Relationship and classifies spouses and minor children.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace GALNONIX.Mobile.Shared.Helpers
{
	public static class StringHelpers
	{
		// "ChangeEmailSuccess" -> "Change Email Success"
		public static string SplitCamelCase(this string value)
		{
			// The second alternative splits before the last capital of a run of capitals, so
			// "PDFFile" becomes "PDF File".
			return value == null ? null : Regex.Replace(value, "(?<=[a-z0-9])(?=[A-Z])|(?<=[A-Z])(?=[A-Z][a-z])", " ");
		}

		public static string ToTitleCase(this string value)
		{
			// Uses the current culture; TextInfo leaves words written entirely in capitals
			// unchanged.
			return value == null ? null : CultureInfo.CurrentCulture.TextInfo.ToTitleCase(value);
		}

		// the data-URI prefix for a file, by its extension
		public static string GetSourceDataType(this string filename)
		{
			// A null name, or one without a listed extension, falls to the octet-stream prefix.
			switch (Path.GetExtension(filename)?.ToLowerInvariant())
			{
				case ".png": return "data:image/png;base64,";
				case ".gif": return "data:image/gif;base64,";
				case ".jpg":
				case ".jpeg": return "data:image/jpeg;base64,";
				case ".svg": return "data:image/svg+xml;base64,";
				case ".pdf": return "data:application/pdf;base64,";
				default: return "data:application/octet-stream;base64,";
			}
		}

		// shifts letters and digits by three, so that local file names don't show member numbers
		public static string ToCaesarCipher(this string value)
		{
			// Digits wrap mod 10 and ASCII letters wrap mod 26 keeping their case, so "z9A"
			// becomes "c2D"; any other character passes through.
			return value == null ? null : new string(value.Select(c =>
				char.IsDigit(c) ? (char)('0' + (c - '0' + 3) % 10)
				: c >= 'a' && c <= 'z' ? (char)('a' + (c - 'a' + 3) % 26)
				: c >= 'A' && c <= 'Z' ? (char)('A' + (c - 'A' + 3) % 26)
				: c).ToArray());
		}

		// the exp claim of a JWT access token, or null when the token can't be read
		public static DateTime? GetAccessTokenValidToUtc(this string accessToken)
		{
			// Only a token with exactly three dot-separated parts is read, and the middle part is
			// the payload.
			var parts = accessToken?.Split('.');
			if (parts == null || parts.Length != 3)
				return null;

			try
			{
				// Base64url is turned into standard Base64, then padded to a multiple of four: a
				// 10-character payload gets two "=".
				var payload = parts[1].Replace('-', '+').Replace('_', '/');
				payload = payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '=');
				var exp = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(payload)))["exp"];
				// exp is a count of seconds after the Unix epoch in UTC; a payload without exp
				// gives null.
				return exp == null ? (DateTime?)null : new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds((long)exp);
			}
			catch (Exception)
			{
				return null;
			}
		}

		public static bool IsNetworkException(this Exception exception)
		{
			// Walks the InnerException chain, so a wrapped socket or HTTP failure still counts.
			for (var e = exception; e != null; e = e.InnerException)
			{
				if (e is HttpRequestException || e is WebException || e is System.Net.Sockets.SocketException || e is IOException)
					return true;
			}
			return false;
		}

		public static int AgeAt(this DateTime dateOfBirth, DateTime date)
		{
			var age = date.Year - dateOfBirth.Year;
			// Born on 10 March and checked on 9 March twenty years later: age starts at 20, but
			// the birthday is still ahead, so the result is 19.
			return dateOfBirth.Date > date.AddYears(-age).Date ? age - 1 : age;
		}
	}

	public static class RelationshipHelper
	{
		public static Relationship? ToRelationshipEnum(this string value)
		{
			if (string.IsNullOrWhiteSpace(value))
				return null;

			var trimmed = value.Trim().Replace(" ", "");
			// A single letter is upper-cased and compared with each Relationship value cast to a
			// char; no match gives null.
			if (trimmed.Length == 1)
				return Enum.GetValues(typeof(Relationship)).Cast<Relationship?>().FirstOrDefault(r => (char)r == char.ToUpperInvariant(trimmed[0]));

			// Longer text matches enum names ignoring case once spaces are removed, so "domestic
			// partner" parses as DomesticPartner.
			return Enum.TryParse(trimmed, true, out Relationship relationship) ? relationship : (Relationship?)null;
		}

		public static bool IsSpouse(this Relationship? relationship)
		{
			return relationship == Relationship.Spouse || relationship == Relationship.CivilUnionPartner || relationship == Relationship.DomesticPartner;
		}

		public static bool IsChild(Relationship? relationship, DateTime dateOfBirth)
		{
			var isChildRelationship = relationship == Relationship.Child || relationship == Relationship.DomesticChild || relationship == Relationship.CivilUnionChild || relationship == Relationship.Grandchild;
			// Age is taken against today's date, so a child relationship stops counting on the
			// 18th birthday.
			return isChildRelationship && dateOfBirth.AgeAt(DateTime.Today) < 18;
		}
	}
}
