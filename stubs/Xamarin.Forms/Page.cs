// Stand-in for Xamarin.Forms (Page, ContentPage, NavigationPage, alerts), written for this project.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms.PlatformConfiguration;

namespace Xamarin.Forms
{
    /// <summary>
    /// A screen. Appearing/Disappearing are raised by the Application as the page becomes / stops being the one shown.
    ///
    /// Host hooks for dialogs (the phone program sets them; they are static because a phone shows one dialog at a time):
    ///  - Page.AlertHandler(page, title, message, accept, cancel) answers DisplayAlert: true = accept pressed.
    ///    For the three-argument DisplayAlert, accept is null and the answer is ignored.
    ///  - Page.ActionSheetHandler(page, title, cancel, destruction, buttons) answers DisplayActionSheet with the text of
    ///    the chosen button.
    /// Both return a Task, so a host may show the dialog and complete the task later (e.g. from a TaskCompletionSource
    /// when the user types "answer"). With no handler set, an alert answers false (cancel) and an action sheet answers
    /// with the cancel text.
    /// </summary>
    public class Page : VisualElement, IElementConfiguration<Page>
    {
        public static Func<Page, string, string, string, string, Task<bool>> AlertHandler { get; set; }
        public static Func<Page, string, string, string, string[], Task<string>> ActionSheetHandler { get; set; }

        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(Page), null);

        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }

        public event EventHandler Appearing;
        public event EventHandler Disappearing;

        /// <summary>True between Appearing and Disappearing.</summary>
        public bool IsShown { get; private set; }

        /// <summary>Raised by the Application when the page is shown; a host may call it too.</summary>
        public void SendAppearing()
        {
            if (IsShown) return;
            IsShown = true;
            Appearing?.Invoke(this, EventArgs.Empty);
        }

        public void SendDisappearing()
        {
            if (!IsShown) return;
            IsShown = false;
            Disappearing?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>The hardware back button: true when handled. By default a modal page is closed.</summary>
        protected virtual bool OnBackButtonPressed()
        {
            if (!(Parent is Application app) || app.MainPage == this) return false;
            Navigation.PopModalAsync();
            return true;
        }

        /// <summary>Host hook for the back button: asks the page, then pops the modal or navigation stack.</summary>
        public bool SendBackButtonPressed() => OnBackButtonPressed();

        public Task DisplayAlert(string title, string message, string cancel)
            => AlertHandler == null ? Task.CompletedTask : (Task)AlertHandler(this, title, message, null, cancel);

        public Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
            => AlertHandler == null ? Task.FromResult(false) : AlertHandler(this, title, message, accept, cancel);

        public Task<string> DisplayActionSheet(string title, string cancel, string destruction, params string[] buttons)
            => ActionSheetHandler == null ? Task.FromResult(cancel) : ActionSheetHandler(this, title, cancel, destruction, buttons ?? new string[0]);

        readonly Dictionary<Type, object> platformConfigurations = new Dictionary<Type, object>();

        public IPlatformElementConfiguration<T, Page> On<T>() where T : IConfigPlatform
        {
            if (!platformConfigurations.TryGetValue(typeof(T), out var config))
                platformConfigurations[typeof(T)] = config = new PlatformConfigurationRegistry<T, Page>(this);
            return (IPlatformElementConfiguration<T, Page>)config;
        }
    }

    [ContentProperty(nameof(Content))]
    public class ContentPage : Page
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ContentPage), null,
            propertyChanged: (b, o, n) => ((Element)b).ReplaceLogicalChild(o, n));

        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
    }

    /// <summary>A stack of pages; the top one (CurrentPage) is shown.</summary>
    public class NavigationPage : Page
    {
        public static readonly BindableProperty HasNavigationBarProperty = BindableProperty.CreateAttached("HasNavigationBar", typeof(bool), typeof(NavigationPage), true);

        public static void SetHasNavigationBar(BindableObject page, bool value) => page.SetValue(HasNavigationBarProperty, value);

        readonly List<Page> stack = new List<Page>();

        public NavigationPage(Page root)
        {
            if (root == null) throw new ArgumentNullException(nameof(root));
            Push(root);
        }

        internal IReadOnlyList<Page> Stack => stack;

        protected override bool OnBackButtonPressed()
        {
            if (CurrentPage != null && CurrentPage.SendBackButtonPressed()) return true;
            if (stack.Count > 1) { Pop(out _); return true; }
            return base.OnBackButtonPressed();
        }

        public Page CurrentPage => stack.Count > 0 ? stack[stack.Count - 1] : null;

        public async Task<Page> PopAsync()
        {
            var page = Pop(out var shown);
            await shown;
            return page;
        }

        internal Task Push(Page page)
        {
            if (page == null) throw new ArgumentNullException(nameof(page));
            if (stack.Contains(page)) throw new InvalidOperationException("The page is already in the navigation stack.");
            stack.Add(page);
            AddLogicalChild(page);
            return Changed();
        }

        internal Page Pop(out Task shown)
        {
            shown = Task.CompletedTask;
            if (stack.Count <= 1) return null;
            var page = stack[stack.Count - 1];
            stack.RemoveAt(stack.Count - 1);
            RemoveLogicalChild(page);
            shown = Changed();
            return page;
        }

        internal Task PopToRoot()
        {
            if (stack.Count <= 1) return Task.CompletedTask;
            while (stack.Count > 1)
            {
                var page = stack[stack.Count - 1];
                stack.RemoveAt(stack.Count - 1);
                RemoveLogicalChild(page);
            }
            return Changed();
        }

        internal void Insert(Page page, Page before)
        {
            int index = stack.IndexOf(before);
            if (index < 0) throw new ArgumentException("'before' is not in the navigation stack.", nameof(before));
            if (stack.Contains(page)) throw new ArgumentException("The page is already in the navigation stack.", nameof(page));
            stack.Insert(index, page);
            AddLogicalChild(page, index);
            Changed();
        }

        internal void Remove(Page page)
        {
            if (page == CurrentPage) { Pop(out _); return; }
            if (stack.Remove(page)) { RemoveLogicalChild(page); Changed(); }
        }

        Task Changed()
        {
            OnPropertyChanged(nameof(CurrentPage));
            return Application.RefreshShownPages();
        }
    }
}
