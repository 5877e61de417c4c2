// Stand-in for the phone's platform head (Android / iOS project), which is not part of the shared
// code: it gives Xamarin.Forms its platform services, tells the app where its local db lives and
// which device it runs on, loads App and shows its main page. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using MobileEltaRaSale;
using MobileEltaRaSale.Helpers;
using MobileEltaRaSale.Infrastructure;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    public static class Host
    {
        /// <summary>Starts the app with its local db in the given folder, as the platform head would.</summary>
        public static App Start(string dataFolder)
        {
            Device.PlatformServices = new PlatformServices();
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(new SystemResources());
            DependencyService.RegisterSingleton<IConfig>(new Config(dataFolder));
            MGConstants.deviceid = Environment.MachineName;

            var app = new App();
            // App opens its first page asynchronously; the head shows it once it is set.
            SpinWait.SpinUntil(() => app.MainPage != null, TimeSpan.FromSeconds(10));
            new Screen(app).Update();
            return app;
        }

        static void Main()
        {
            var folder = Path.Combine(AppContext.BaseDirectory, "data");
            Directory.CreateDirectory(folder);
            var app = Start(folder);
            var shown = app.MainPage is NavigationPage navigation ? navigation.CurrentPage : app.MainPage;
            Console.WriteLine($"Opened: {shown.GetType().Name} ({shown.BindingContext?.GetType().Name})");
            if (shown is TabbedPage tabbed)
                foreach (var tab in tabbed.Children)
                    Console.WriteLine($"  tab {tab.Title}: {tab.GetType().Name} ({tab.BindingContext?.GetType().Name})");
            Console.WriteLine("Press Enter to close.");
            Console.ReadLine();
        }
    }

    /// <summary>
    /// Shows pages as a platform does: the page on top, and the current page of each navigation or
    /// tabbed page in it, get Appearing when they come into view and Disappearing when they leave it.
    /// </summary>
    class Screen
    {
        readonly Application app;
        readonly HashSet<Page> followed = new HashSet<Page>();
        List<Page> shown = new List<Page>();

        public Screen(Application app)
        {
            this.app = app;
            app.ModalPushed += (sender, e) => Update();
            app.ModalPopped += (sender, e) => Update();
        }

        public void Update()
        {
            var now = new List<Page>();
            for (var page = app.MainPage.Navigation.ModalStack.LastOrDefault() ?? app.MainPage; page != null; page = (page as IPageContainer<Page>)?.CurrentPage)
            {
                now.Add(page);
                if (followed.Add(page))
                {
                    if (page is NavigationPage navigation)
                    {
                        navigation.Pushed += (sender, e) => Update();
                        navigation.Popped += (sender, e) => Update();
                    }
                    else if (page is TabbedPage tabbed)
                        tabbed.CurrentPageChanged += (sender, e) => Update();
                }
            }
            foreach (var page in shown.Except(now))
                page.SendDisappearing();
            foreach (var page in now.Except(shown))
                page.SendAppearing();
            shown = now;
        }
    }

    class Config : IConfig
    {
        public Config(string directoryDB) => DirectoryDB = directoryDB;

        public string DirectoryDB { get; }
    }

    class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    class PlatformServices : IPlatformServices
    {
        /// <summary>
        /// No work moves to a UI thread: BeginInvokeOnMainThread below runs the action at once on
        /// the calling thread, where a platform queues it to its main thread.
        /// </summary>
        public bool IsInvokeRequired => false;

        /// <summary>
        /// RuntimePlatform and RequestedTheme are fixed to Android and light, whatever machine runs
        /// this.
        /// </summary>
        public string RuntimePlatform => Device.Android;

        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => action();

        public Ticker CreateTicker() => new TimerTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));

        /// <summary>
        /// Fixed sizes stand in for the platform's named font sizes; the element type and
        /// useOldSizes are ignored.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10,
            NamedSize.Small => 12,
            NamedSize.Large => 20,
            NamedSize.Title => 24,
            NamedSize.Subtitle => 18,
            _ => 14
        };

        /// <summary>
        /// Every name gives Color.Default, where a platform gives its own system color.
        /// </summary>
        public Color GetNamedColor(string name) => Color.Default;

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => new System.Net.Http.HttpClient().GetStreamAsync(uri, cancellationToken);

        public IIsolatedStorageFile GetUserStoreForApplication() => new FolderStorage(Path.Combine(Path.GetTempPath(), "phone-store"));

        /// <summary>
        /// The URI is ignored; a platform opens it with the app that handles it.
        /// </summary>
        public void OpenUriAction(Uri uri) { }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => { if (!callback()) timer.Dispose(); }, null, interval, interval);
        }

        public void QuitApplication() { }

        /// <summary>
        /// Every view measures zero by zero, so no layout here gets a real size.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(0, 0));
    }

    /// <summary>The app's private storage (Xamarin.Forms keeps its image cache there), in a folder.</summary>
    class FolderStorage : IIsolatedStorageFile
    {
        readonly string root;

        public FolderStorage(string root) => Directory.CreateDirectory(this.root = root);

        string Full(string path) => Path.Combine(root, path);

        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => Task.FromResult<Stream>(File.Open(Full(path), mode, access));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(File.Open(Full(path), mode, access, share));
    }

    class TimerTicker : Ticker
    {
        Timer timer;

        protected override void EnableTimer() => timer = new Timer(_ => SendSignals(), null, 16, 16);

        protected override void DisableTimer() => timer?.Dispose();
    }
}
