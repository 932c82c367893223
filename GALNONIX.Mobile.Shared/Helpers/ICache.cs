/*
 * Cache contract that flushes, clears, and exposes its entries as a string-keyed dictionary.
 */
using System.Collections.Generic;

namespace GALNONIX.Mobile.Shared.Helpers
{
	public interface ICache
	{
		void Flush();

		Dictionary<string, object> GetAllCacheItems();

		void Clear();
	}
}
