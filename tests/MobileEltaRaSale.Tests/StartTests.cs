/*
 * Checks app start: the tabbed main page opens with five titled tabs, each bound to its own view
 * model type. With the server unreachable, reopening the tabs through the home page's "main"
 * category makes fresh view models whose loads all end without leaving a busy flag set, with empty
 * lists and no error reaching ReactiveUI's default handler.
 */
using System.Linq;
using System.Threading;
using MobileEltaRaSale.ViewModels;
using MobileEltaRaSale.Views;
using Xunit;

namespace MobileEltaRaSale.Tests
{
    public class StartTests
    {
        [Fact]
        public void OpensOnTheTabbedMainPageWithFiveTabsEachWithItsViewModel()
        {
            var app = Phone.Start();

            var tabs = app.Tabs();
            Assert.IsType<TabbedMainViewModel>(tabs.BindingContext);
            // The tab titles are checked in their display order.
            Assert.Equal(new[] { "Home", "Category", "My Cards", "Profile", "Favorites" }, tabs.Children.Select(t => t.Title));
            Assert.IsType<MainPageViewModel>(app.Tab<MainPage>().BindingContext);
            Assert.IsType<MainCategoryListViewModel>(app.Tab<MainCategoryPage>().BindingContext);
            Assert.IsType<CardListViewModel>(app.Tab<CardListPage>().BindingContext);
            Assert.IsType<UserProfileViewModel>(app.Tab<UserProfilePage>().BindingContext);
            Assert.IsType<FavoritesViewModel>(app.Tab<FavoritesPage>().BindingContext);
        }

        [Fact]
        public void WithTheServerUnreachableEveryTabOpensEmptyAndNothingStaysBusy()
        {
            var app = Phone.Start();
            // Going offline before OpenTabsAgain means the view models it creates anew load only
            // against the dead port.
            app.GoOffline();

            var tabs = app.OpenTabsAgain();

            var home = (MainPageViewModel)tabs.Children.OfType<MainPage>().Single().BindingContext;
            var categories = (MainCategoryListViewModel)tabs.Children.OfType<MainCategoryPage>().Single().BindingContext;
            var profile = (UserProfileViewModel)tabs.Children.OfType<UserProfilePage>().Single().BindingContext;
            // Every loading flag is awaited together, since each load fails on its own schedule.
            Phone.Until(() => !categories.IsBusy && !profile.IsLoading && !home.LoadingLatestProducts && !home.LoadingDiscountProducts
                && !home.LoadingPromoProducts && !home.LoadingShops && !home.LoadingCategories && !home.LoadingAdverts, "every load to end");
            // The pause gives any late result time to arrive before the lists are checked empty.
            Thread.Sleep(500);
            Assert.Empty(home.LatestProducts.Concat(home.DiscountProducts).Concat(home.PromoProducts).Concat(home.ShopProducts));
            Assert.Empty(home.CategoryList);
            // Unlike the home lists, the category tab's list stays null when its load fails.
            Assert.Null(categories.CategoryList);
            Assert.Empty(profile.OrderList);
            Assert.Empty(Phone.Unhandled);
        }
    }
}
