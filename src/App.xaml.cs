/*
 * Starts the app: every page is registered with its view model under its class name, an IUser
 * client for the REST API is registered lazily with Splat's locator, and navigation then opens the
 * tabbed main page inside a navigation page. Navigation paths can only name pages registered in
 * RegisterTypes.
 */
using MobileEltaRaSale.RestAPI;
using MobileEltaRaSale.ViewModels;
using MobileEltaRaSale.Views;
using Prism.DryIoc;
using Prism.Ioc;
using Refit;
using Splat;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

[assembly: XamlCompilation(XamlCompilationOptions.Compile)]

namespace MobileEltaRaSale
{
    public partial class App : PrismApplication
    {
        protected override async void OnInitialized()
        {
            InitializeComponent();

            // The lambda reads Resources["URLAPI"] only when IUser is first resolved, so the
            // resource must exist by then, and a missing key fails at that first use rather than
            // here.
            Locator.CurrentMutable.RegisterLazySingleton(() => RestService.For<IUser>(Resources["URLAPI"].ToString()));

            // Each segment names a registration from RegisterTypes: a NavigationPage is created
            // first, and TabbedMainPage is pushed into it as its root.
            await NavigationService.NavigateAsync("NavigationPage/TabbedMainPage");
        }

        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // NavigationPage is registered without a view model because it only hosts the pages
            // pushed into it.
            containerRegistry.RegisterForNavigation<NavigationPage>();
            containerRegistry.RegisterForNavigation<TabbedMainPage, TabbedMainViewModel>();
            containerRegistry.RegisterForNavigation<MainPage, MainPageViewModel>();
            containerRegistry.RegisterForNavigation<MainCategoryPage, MainCategoryListViewModel>();
            containerRegistry.RegisterForNavigation<CardListPage, CardListViewModel>();
            containerRegistry.RegisterForNavigation<UserProfilePage, UserProfileViewModel>();
            containerRegistry.RegisterForNavigation<FavoritesPage, FavoritesViewModel>();
            containerRegistry.RegisterForNavigation<ProductListPage, ProductListViewModel>();
            containerRegistry.RegisterForNavigation<ProductDetailPage, ProductDetailViewModel>();
            containerRegistry.RegisterForNavigation<ImageZoomPage, ImageZoomViewModel>();
            containerRegistry.RegisterForNavigation<UserConnectPage, UserConnectViewModel>();
            containerRegistry.RegisterForNavigation<CreateNewUserPage, CreateNewUserViewModel>();
            containerRegistry.RegisterForNavigation<OrderDetailsPage, OrderDetailsViewModel>();
            containerRegistry.RegisterForNavigation<MiniCategoryListPage, MiniCategoryViewModel>();
        }
    }
}
