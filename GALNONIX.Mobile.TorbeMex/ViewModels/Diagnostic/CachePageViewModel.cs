/*
 * Shows a cache's contents for diagnostics: LoadAsync sets the title, reads every item from the
 * given ICache on a worker thread, and exposes them as a string-to-string dictionary that the
 * bound view observes through SetProperty.
 */
using GALNONIX.Mobile.Shared.Helpers;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace GALNONIX.Mobile.TorbeMex.ViewModels.Diagnostic
{
    public class CachePageViewModel : GALNONIX.Mobile.Shared.Helpers.ObservableObject
    {
        private string title;
        private Dictionary<string, string> cacheItems;

        public string Title
        {
            get { return this.title; }
            set { this.SetProperty(ref this.title, value); }
        }

        public Dictionary<string, string> CacheItems
        {
            get { return this.cacheItems; }
            set { this.SetProperty(ref this.cacheItems, value); }
        }

        public async Task LoadAsync(ICache cache, string title)
        {
            this.Title = title;
            // Task.Run keeps the cache read off the calling thread; a null result leaves
            // CacheItems null.
            var rawItems = await Task.Run(() => cache.GetAllCacheItems());
            this.CacheItems = rawItems?.ToDictionary(k => k.Key, k => k.Value?.ToString());
        }
    }
}
