// Stand-in for Prism.Forms' navigation types (Prism.Forms is not served): parameters, the aware
// interfaces, and a navigation service that creates, wires and navigates pages for real.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Prism.Mvvm;
using Xamarin.Forms;

namespace Prism
{
    public interface IActiveAware
    {
        bool IsActive { get; set; }
        event EventHandler IsActiveChanged;
    }
}

namespace Prism.Navigation
{
    public interface INavigationParameters : IEnumerable<KeyValuePair<string, object>>
    {
        void Add(string key, object value);
        bool ContainsKey(string key);
        T GetValue<T>(string key);
    }

    public class NavigationParameters : INavigationParameters
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public NavigationParameters() { }

        public NavigationParameters(string query)
        {
            foreach (var pair in (query ?? "").Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = pair.Split('=', 2);
                Add(Uri.UnescapeDataString(parts[0]), parts.Length > 1 ? Uri.UnescapeDataString(parts[1]) : null);
            }
        }

        public void Add(string key, object value) => values[key] = value;

        public bool ContainsKey(string key) => values.ContainsKey(key);

        /// <summary>
        /// A missing key throws KeyNotFoundException, and a value of another type, such as a
        /// query-string "5" read as int, throws InvalidCastException; Prism's GetValue converts the
        /// value and gives default for a missing key.
        /// </summary>
        public T GetValue<T>(string key) => (T)values[key];

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => values.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public interface INavigatedAware
    {
        void OnNavigatedFrom(INavigationParameters parameters);
        void OnNavigatedTo(INavigationParameters parameters);
    }

    public interface INavigationAware : INavigatedAware
    {
        void OnNavigatingTo(INavigationParameters parameters);
    }

    public interface IDestructible
    {
        void Destroy();
    }

    public interface INavigationResult
    {
        bool Success { get; }
        Exception Exception { get; }
    }

    public interface INavigationService
    {
        Task<INavigationResult> NavigateAsync(string name);
        Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters);
        Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters, bool useModalNavigation);
        Task<INavigationResult> GoBackAsync();
        Task<INavigationResult> GoBackAsync(INavigationParameters parameters);
    }

    class NavigationResult : INavigationResult
    {
        public bool Success { get; set; }
        public Exception Exception { get; set; }
    }

    /// <summary>The navigation service of one page (or, with no page, of the application).</summary>
    public class PageNavigationService : INavigationService
    {
        readonly Application application;

        public Page Page { get; }

        public PageNavigationService(Application application, Page page)
        {
            this.application = application;
            Page = page;
        }

        /// <summary>
        /// Without the flag the page always goes on the calling page's own navigation stack, which
        /// fails when that page is not inside a NavigationPage; Prism navigates modally in that
        /// case.
        /// </summary>
        public Task<INavigationResult> NavigateAsync(string name) => NavigateAsync(name, null, false);

        public Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters) => NavigateAsync(name, parameters, false);

        public async Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters, bool useModalNavigation)
        {
            try
            {
                parameters ??= new NavigationParameters();
                Page shown = null, last = null;
                // A leading slash is dropped like any empty segment, so from a page "/Name" is
                // pushed just as "Name" is; in Prism a leading slash replaces the main page.
                foreach (var segment in name.Split('/', StringSplitOptions.RemoveEmptyEntries))
                {
                    var parts = segment.Split('?', 2);
                    var segmentParameters = new NavigationParameters(parts.Length > 1 ? parts[1] : null);
                    foreach (var pair in parameters)
                        segmentParameters.Add(pair.Key, pair.Value);
                    parameters = segmentParameters;
                    var page = ViewModelLocator.CreatePage(parts[0]);
                    if (page is TabbedPage tabbed && parameters.ContainsKey("selectedTab"))
                        tabbed.CurrentPage = FindTab(tabbed, parameters.GetValue<string>("selectedTab"));
                    OnNavigatingTo(page, parameters);
                    if (shown == null)
                        shown = page;
                    else
                        await ((NavigationPage)last).PushAsync(page);
                    last = page;
                }

                var from = CurrentPage();
                if (Page == null)
                    application.MainPage = shown;
                else if (useModalNavigation)
                    await application.MainPage.Navigation.PushModalAsync(shown);
                else
                    await Page.Navigation.PushAsync(shown);

                if (from != null)
                    OnNavigatedFrom(from, parameters);
                OnNavigatedTo(shown, parameters);
                return new NavigationResult { Success = true };
            }
            catch (Exception e)
            {
                return new NavigationResult { Exception = e };
            }
        }

        public Task<INavigationResult> GoBackAsync() => GoBackAsync(null);

        public async Task<INavigationResult> GoBackAsync(INavigationParameters parameters)
        {
            parameters ??= new NavigationParameters();
            try
            {
                var modalStack = application.MainPage.Navigation.ModalStack;
                Page left;
                if (modalStack.Contains(Page))
                    left = await application.MainPage.Navigation.PopModalAsync();
                else if (Page.Navigation.NavigationStack.Count > 1)
                    left = await Page.Navigation.PopAsync();
                else
                    return new NavigationResult { Exception = new InvalidOperationException("Nothing to go back from") };

                OnNavigatedFrom(left, parameters);
                Destroy(left);
                OnNavigatedTo(CurrentPage(), parameters);
                return new NavigationResult { Success = true };
            }
            catch (Exception e)
            {
                return new NavigationResult { Exception = e };
            }
        }

        internal static Page FindTab(TabbedPage tabbed, string name) =>
            tabbed.Children.First(child => ViewModelLocator.NameOf(child) == name);

        Page CurrentPage()
        {
            var modalStack = application.MainPage?.Navigation.ModalStack;
            if (modalStack != null && modalStack.Count > 0)
                return modalStack[modalStack.Count - 1];
            return application.MainPage is NavigationPage navigation ? navigation.CurrentPage : application.MainPage;
        }

        static IEnumerable<object> Targets(Page page)
        {
            while (page != null)
            {
                yield return page.BindingContext;
                page = page is NavigationPage navigation ? navigation.CurrentPage
                     : page is TabbedPage tabbed ? tabbed.CurrentPage : null;
            }
        }

        internal static void OnNavigatingTo(Page page, INavigationParameters parameters)
        {
            foreach (var aware in Targets(page).OfType<INavigationAware>())
                aware.OnNavigatingTo(parameters);
        }

        internal static void OnNavigatedTo(Page page, INavigationParameters parameters)
        {
            foreach (var aware in Targets(page).OfType<INavigatedAware>())
                aware.OnNavigatedTo(parameters);
        }

        internal static void OnNavigatedFrom(Page page, INavigationParameters parameters)
        {
            foreach (var aware in Targets(page).OfType<INavigatedAware>())
                aware.OnNavigatedFrom(parameters);
        }

        static void Destroy(Page page)
        {
            foreach (var destructible in Targets(page).OfType<IDestructible>())
                destructible.Destroy();
            if (page is TabbedPage tabbed)
                foreach (var child in tabbed.Children.Where(c => c != tabbed.CurrentPage))
                    (child.BindingContext as IDestructible)?.Destroy();
        }
    }
}

namespace Prism.Navigation.TabbedPages
{
    public static class TabbedNavigationExtensions
    {
        /// <summary>Selects, in the TabbedPage that the calling page belongs to, the tab registered under that name.</summary>
        public static Task<INavigationResult> SelectTabAsync(this INavigationService navigationService, string name, INavigationParameters parameters = null)
        {
            parameters ??= new NavigationParameters();
            Page page = ((PageNavigationService)navigationService).Page;
            while (page != null && !(page is TabbedPage))
                page = page.Parent as Page;
            if (!(page is TabbedPage tabbed))
                return Task.FromResult<INavigationResult>(new NavigationResult { Exception = new InvalidOperationException("No TabbedPage") });

            var from = tabbed.CurrentPage;
            var to = PageNavigationService.FindTab(tabbed, name);
            PageNavigationService.OnNavigatingTo(to, parameters);
            tabbed.CurrentPage = to;
            PageNavigationService.OnNavigatedFrom(from, parameters);
            PageNavigationService.OnNavigatedTo(to, parameters);
            return Task.FromResult<INavigationResult>(new NavigationResult { Success = true });
        }
    }
}
