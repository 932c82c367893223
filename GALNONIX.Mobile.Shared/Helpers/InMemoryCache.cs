/*
 * Keeps each value with an absolute UTC expiry in one dictionary. Readers skip expired entries but
 * never delete them, and the URL-keyed REST methods simply reuse Get and Add. Flush and Clear are
 * virtual, and Flush does nothing here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GALNONIX.Mobile.Shared.Helpers
{
	// Values with their expiry (UTC); an expired value reads as missing.
	public class InMemoryCache : ICache
	{
		/// <summary>
		/// Item1 is the stored value; Item2 is the UTC time after which it is no longer returned.
		/// </summary>
		protected Dictionary<string, Tuple<object, DateTime>> cache = new Dictionary<string, Tuple<object, DateTime>>();

		public T Get<T>(string key)
		{
			return Get(key, default(T));
		}

		public T Get<T>(string key, T defaultValue)
		{
			// A null key, a missing or null entry, or a past expiry each yield defaultValue.
			if (key == null || !cache.TryGetValue(key, out var entry) || entry == null || entry.Item2.ToUniversalTime() < DateTime.UtcNow)
				return defaultValue;

			var value = entry.Item1;
			if (value == null || value is T)
				return (T)value;

			// values read back from the persisted JSON come as JSON tokens or plain numbers and strings
			return (value as JToken ?? JToken.FromObject(value)).ToObject<T>();
		}

		public void Add(string key, object value, TimeSpan expiresIn)
		{
			// Adding an existing key replaces its value and restarts its lifetime.
			cache[key] = Tuple.Create(value, DateTime.UtcNow.Add(expiresIn));
		}

		public T GetRestResponse<T>(string url)
		{
			return Get<T>(url);
		}

		public void SetRestResponse<T>(string url, T value, TimeSpan timeout)
		{
			Add(url, value, timeout);
		}

		public virtual void Flush()
		{
		}

		public Dictionary<string, object> GetAllCacheItems()
		{
			// Applies the same expiry test as Get but returns the raw, unconverted values.
			return cache.Where(c => c.Value != null && c.Value.Item2.ToUniversalTime() >= DateTime.UtcNow).ToDictionary(c => c.Key, c => c.Value.Item1);
		}

		public virtual void Clear()
		{
			cache.Clear();
		}
	}
}
