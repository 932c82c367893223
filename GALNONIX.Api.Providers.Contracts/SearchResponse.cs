/*
 * Search response that pairs a page of results with validation messages grouped under string keys
 * and the coordinates used. Error appends messages, so one key can collect several.
 */
using System.Collections.Generic;
using System.Linq;
using GALNONIX.Api.Contracts;
// ReSharper disable InconsistentNaming

namespace GALNONIX.Api.Providers.Contracts
{
    public class SearchResponse
    {
        public Paged<ProviderSearchResult> Results { get; set; }

        public Dictionary<string, List<string>> ValidationErrors { get; set; } = 
            new Dictionary<string, List<string>>();

        /// <summary>
        /// False until some key is added, since the dictionary starts empty; a null
        /// ValidationErrors set by a caller would make Any throw.
        /// </summary>
        public bool HasErrors => ValidationErrors.Any();

        public Coordinates CoordsUsed { get; set; }

        /// <summary>
        /// Appends to the key's existing list or creates a new one. For example, Error("Zip","a")
        /// followed by Error("Zip","b") leaves one key holding two messages. The dictionary created
        /// here compares keys case-sensitively, and a null key throws.
        /// </summary>
        public void Error(string key, string message)
        {
            if (ValidationErrors.TryGetValue(key, out List<string> messages))
            {
                messages.Add(message);
                return;
            }

            ValidationErrors.Add(key, new List<string> { message});
        }
    }
}
