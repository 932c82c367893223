using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace GALNONIX.Api.Contracts
{
    public class Paged<T> : IEnumerable<T>
    {
        public IEnumerable<T> Records { get; set; } = new List<T>();

        public int TotalRecords { get; set; }

        public IEnumerator<T> GetEnumerator() => (Records ?? Enumerable.Empty<T>()).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
