/*
 * Plain data holders for service calls: discovery metadata, a downloaded file's path, the
 * signed-in user, and minimum app versions per platform and API.
 */
using System;
using System.Collections.Generic;
using IdentityModel.Client;

namespace GALNONIX.Mobile.Shared.Models
{
	public class ApiModel
	{
		public DiscoveryResponse DiscoveryResponse { get; set; }
	}

	public class DownloadFileResult
	{
		public string FilePath { get; set; }
	}

	public class UserDetails
	{
		public int UserId { get; set; }
		public string Name { get; set; }
		public string FirstName { get; set; }
		public string LastName { get; set; }
		public string Email { get; set; }
		public bool IsEmailVerified { get; set; }
		public DateTime? PasswordExpiration { get; set; }
	}

	public class TorbeMexVersions
	{
		/// <summary>
		/// Both lists start empty rather than null.
		/// </summary>
		public List<TorbeMexVersion> Android { get; set; } = new List<TorbeMexVersion>();
		public List<TorbeMexVersion> Ios { get; set; } = new List<TorbeMexVersion>();
	}

	public class TorbeMexVersion
	{
		public string Api { get; set; }
		public string MinVersion { get; set; }
		/// <summary>
		/// Parsed on each read; null when MinVersion is missing or is not a version such as
		/// "2.1.0".
		/// </summary>
		public Version MinVersionObject => Version.TryParse(MinVersion, out var version) ? version : null;
	}
}
