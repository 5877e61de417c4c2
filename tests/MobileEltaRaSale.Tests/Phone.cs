using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Threading;
using System.Windows.Input;
using MobileEltaRaSale;
using MobileEltaRaSale.Helpers;
using MobileEltaRaSale.ViewModels;
using MobileEltaRaSale.Views;
using ReactiveUI;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MobileEltaRaSale.Tests
{
    /// <summary>Starts the app as the phone host does, with a fresh local db, and follows what it shows.</summary>
    static class Phone
    {
        static string folder;

        /// <summary>Errors that reached ReactiveUI's default handler, which ends the app on a phone.</summary>
        public static readonly List<Exception> Unhandled = new List<Exception>();

        static Phone() => RxApp.DefaultExceptionHandler = Observer.Create<Exception>(e => { lock (Unhandled) Unhandled.Add(e); });

        public static App Start()
        {
            lock (Unhandled) Unhandled.Clear();
            folder = Path.Combine(Path.GetTempPath(), "shop-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return global::Phone.Host.Start(folder);
        }

        /// <summary>Starts the app again on the local db of the last start.</summary>
        public static App Restart() => global::Phone.Host.Start(folder);

        static string online;

        /// <summary>Points the app at a port where no server listens, as when the phone is offline.</summary>
        public static void GoOffline(this App app)
        {
            online = MGConstants.MainUrl;
            app.Resources["URLAPI"] = MGConstants.MainUrl = "http://localhost:1";
        }

        public static void GoOnline(this App app) => app.Resources["URLAPI"] = MGConstants.MainUrl = online;

        /// <summary>Opens the tabbed main page again through the home page's "main" category: each tab's view model is made anew.</summary>
        public static TabbedMainPage OpenTabsAgain(this App app)
        {
            var home = (MainPageViewModel)app.Tab<MainPage>().BindingContext;
            Until(() => home.CategoryList.Count == 4, "home categories");
            ((ICommand)home.CategoryList.First(c => c.group_code == "main").SelectCategoryCommand).Execute(null);
            Until(() => app.Top() != app.Tabs(), "the tabs opened again");
            return app.TopAs<TabbedMainPage>();
        }

        public static void Until(Func<bool> condition, string what)
        {
            var end = DateTime.UtcNow.AddSeconds(15);
            while (!Safe(condition))
            {
                if (DateTime.UtcNow > end)
                    throw new TimeoutException("Waited in vain for: " + what);
                Thread.Sleep(50);
            }
        }

        static bool Safe(Func<bool> condition)
        {
            try { return condition(); }
            catch (Exception) { return false; }
        }

        public static NavigationPage Navigation(this App app) => (NavigationPage)app.MainPage;

        public static TabbedPage Tabs(this App app) => (TabbedPage)app.Navigation().RootPage;

        public static T Tab<T>(this App app) where T : Page => app.Tabs().Children.OfType<T>().First();

        /// <summary>The page on top: the last modal page, else the navigation page's current one.</summary>
        public static Page Top(this App app) => app.MainPage.Navigation.ModalStack.LastOrDefault() ?? app.Navigation().CurrentPage;

        public static IEnumerable<Element> All(this Element root) =>
            new[] { root }.Concat(((IElementController)root).LogicalChildren.SelectMany(All));

        public static T Find<T>(this Element root, Func<T, bool> match) where T : Element => root.All().OfType<T>().First(match);

        /// <summary>Taps a view as the platform would: each of its tap recognizers fires.</summary>
        public static void Tap(this View view)
        {
            foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>())
                tap.SendTapped(view);
        }

        public static T TopAs<T>(this App app) where T : Page
        {
            Until(() => app.Top() is T, "page " + typeof(T).Name);
            return (T)app.Top();
        }
    }
}
