// Stand-in for Xamarin.Forms (Application, ResourceDictionary), written for this project.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.StyleSheets;

namespace Xamarin.Forms
{
    /// <summary>
    /// The app: MainPage, resources, and the modal stack above MainPage. Whenever what is shown changes (MainPage set,
    /// push/pop, modal push/pop) the pages that left the screen get Disappearing and the ones that came get Appearing.
    /// Like a phone, which shows a page once the code that asked for it has returned, this is done through the current
    /// SynchronizationContext when there is one (the push/pop tasks complete after it); without one, at once.
    /// </summary>
    public class Application : Element
    {
        static Application current;
        readonly List<Page> modalPages = new List<Page>();
        List<Page> shownPages = new List<Page>();
        Page mainPage;
        ResourceDictionary resources;

        public Application()
        {
            Current = this;
        }

        public static Application Current
        {
            get => current;
            set => current = value;
        }

        public Page MainPage
        {
            get => mainPage;
            set
            {
                if (value == null) throw new ArgumentNullException(nameof(value));
                if (mainPage == value) return;
                if (mainPage != null) RemoveLogicalChild(mainPage);
                mainPage = value;
                AddLogicalChild(value);
                OnPropertyChanged(nameof(MainPage));
                ScheduleRefresh();
            }
        }

        public ResourceDictionary Resources
        {
            get => resources ?? (resources = new ResourceDictionary());
            set => resources = value;
        }

        internal IReadOnlyList<Page> ModalPages => modalPages;

        internal Task PushModal(Page page)
        {
            if (page == null) throw new ArgumentNullException(nameof(page));
            modalPages.Add(page);
            AddLogicalChild(page);
            return ScheduleRefresh();
        }

        internal Page PopModal(out Task shown)
        {
            if (modalPages.Count == 0) throw new InvalidOperationException("PopModalAsync failed because the modal stack is empty.");
            var page = modalPages[modalPages.Count - 1];
            modalPages.RemoveAt(modalPages.Count - 1);
            RemoveLogicalChild(page);
            shown = ScheduleRefresh();
            return page;
        }

        /// <summary>The page at the top: the last modal page, or MainPage.</summary>
        internal Page TopPage => modalPages.Count > 0 ? modalPages[modalPages.Count - 1] : mainPage;

        internal static Task RefreshShownPages() => current?.ScheduleRefresh() ?? Task.CompletedTask;

        readonly List<TaskCompletionSource<bool>> refreshWaiters = new List<TaskCompletionSource<bool>>();
        bool refreshPosted;

        Task ScheduleRefresh()
        {
            var context = SynchronizationContext.Current;
            if (context == null)
            {
                Refresh();
                return Task.CompletedTask;
            }
            var waiter = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            lock (refreshWaiters)
            {
                refreshWaiters.Add(waiter);
                if (refreshPosted) return waiter.Task;
                refreshPosted = true;
            }
            context.Post(_ =>
            {
                List<TaskCompletionSource<bool>> done;
                lock (refreshWaiters)
                {
                    refreshPosted = false;
                    done = refreshWaiters.ToList();
                    refreshWaiters.Clear();
                }
                try { Refresh(); }
                finally { foreach (var w in done) w.TrySetResult(true); }
            }, null);
            return waiter.Task;
        }

        void Refresh()
        {
            var now = new List<Page>();
            for (var page = TopPage; page != null; page = (page as NavigationPage)?.CurrentPage)
                now.Add(page);
            var before = shownPages;
            shownPages = now;
            for (int i = before.Count - 1; i >= 0; i--)
                if (!now.Contains(before[i])) before[i].SendDisappearing();
            foreach (var page in now)
                if (!before.Contains(page) || !page.IsShown) page.SendAppearing();
        }
    }

    /// <summary>Keyed resources (colours and the like) plus the style sheets added to the app.</summary>
    public class ResourceDictionary
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        readonly List<StyleSheet> styleSheets = new List<StyleSheet>();

        public object this[string key]
        {
            get => values.TryGetValue(key, out var value) ? value
                : throw new KeyNotFoundException($"The resource '{key}' is not present in the dictionary.");
            set => values[key] = value;
        }

        public void Add(string key, object value) => values.Add(key, value);

        public void Add(StyleSheet styleSheet)
        {
            if (styleSheet == null) throw new ArgumentNullException(nameof(styleSheet));
            styleSheets.Add(styleSheet);
        }

        /// <summary>The style sheets added so far, in order.</summary>
        public IReadOnlyList<StyleSheet> StyleSheets => styleSheets;

        public bool ContainsKey(string key) => values.ContainsKey(key);
        public bool TryGetValue(string key, out object value) => values.TryGetValue(key, out value);
    }
}
