/*
 * A set of records that is itself enumerable, alongside a total record count.
 */
using System.Collections.Generic;

namespace GALNONIX.Mobile.Shared.Models
{
	public interface IPaged<out TRecords> : IEnumerable<TRecords>
	{
		IEnumerable<TRecords> Records { get; }

		int TotalRecords { get; }
	}
}
