// Stand-in for Xamarin.Forms (INavigation and the navigation every element hands out), written for this project.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    public interface INavigation
    {
        IReadOnlyList<Page> NavigationStack { get; }
        IReadOnlyList<Page> ModalStack { get; }
        void InsertPageBefore(Page page, Page before);
        void RemovePage(Page page);
        Task PushAsync(Page page);
        Task PushAsync(Page page, bool animated);
        Task<Page> PopAsync();
        Task<Page> PopAsync(bool animated);
        Task PopToRootAsync();
        Task PushModalAsync(Page page);
        Task<Page> PopModalAsync();
    }

    /// <summary>
    /// The INavigation of an element. Stack operations go to the nearest NavigationPage above the element (the page
    /// that holds it); modal operations go to the Application, which keeps one modal stack above MainPage.
    /// There is no animation: a task completes once the pages shown have had Appearing/Disappearing (see Application).
    /// </summary>
    internal sealed class NavigationProxy : INavigation
    {
        readonly Element owner;

        public NavigationProxy(Element owner) { this.owner = owner; }

        NavigationPage Host
        {
            get
            {
                for (Element e = owner; e != null; e = e.Parent)
                {
                    if (e is NavigationPage np) return np;
                    if (e.Parent is NavigationPage parentNp) return parentNp;
                }
                return null;
            }
        }

        NavigationPage RequireHost()
            => Host ?? throw new InvalidOperationException("PushAsync is not supported globally, please use a NavigationPage.");

        static Application App => Application.Current ?? throw new InvalidOperationException("There is no Application.");

        public IReadOnlyList<Page> NavigationStack
        {
            get
            {
                var host = Host;
                if (host != null) return host.Stack.ToList();
                return owner is Page p ? new List<Page> { p } : new List<Page>();
            }
        }

        public IReadOnlyList<Page> ModalStack => Application.Current?.ModalPages.ToList() ?? new List<Page>();

        public void InsertPageBefore(Page page, Page before) => RequireHost().Insert(page, before);
        public void RemovePage(Page page) => RequireHost().Remove(page);

        public Task PushAsync(Page page) => PushAsync(page, true);

        public Task PushAsync(Page page, bool animated) => RequireHost().Push(page);

        public Task<Page> PopAsync() => PopAsync(true);

        public Task<Page> PopAsync(bool animated) => Host?.PopAsync() ?? Task.FromResult<Page>(null);

        public Task PopToRootAsync() => Host?.PopToRoot() ?? Task.CompletedTask;

        public Task PushModalAsync(Page page) => App.PushModal(page);

        public async Task<Page> PopModalAsync()
        {
            var page = App.PopModal(out var shown);
            await shown;
            return page;
        }
    }
}
