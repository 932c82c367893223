using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace GALNONIX.Api.Contracts
{
    // a page of records, written as an object {Records, TotalRecords} though it can be enumerated
    [JsonObject]
    public class Paged<T> : IEnumerable<T>
    {
        public IEnumerable<T> Records { get; set; } = new List<T>();

        public int TotalRecords { get; set; }

        public IEnumerator<T> GetEnumerator() => (Records ?? Enumerable.Empty<T>()).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
