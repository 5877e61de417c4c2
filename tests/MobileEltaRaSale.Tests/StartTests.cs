using System.Linq;
using MobileEltaRaSale.ViewModels;
using MobileEltaRaSale.Views;
using Xunit;

namespace MobileEltaRaSale.Tests
{
    public class StartTests
    {
        [Fact]
        public void J1_OpensOnTheTabbedMainPageWithFiveTabsEachWithItsViewModel()
        {
            var app = Phone.Start();

            var tabs = app.Tabs();
            Assert.IsType<TabbedMainViewModel>(tabs.BindingContext);
            Assert.Equal(new[] { "Home", "Category", "My Cards", "Profile", "Favorites" }, tabs.Children.Select(t => t.Title));
            Assert.IsType<MainPageViewModel>(app.Tab<MainPage>().BindingContext);
            Assert.IsType<MainCategoryListViewModel>(app.Tab<MainCategoryPage>().BindingContext);
            Assert.IsType<CardListViewModel>(app.Tab<CardListPage>().BindingContext);
            Assert.IsType<UserProfileViewModel>(app.Tab<UserProfilePage>().BindingContext);
            Assert.IsType<FavoritesViewModel>(app.Tab<FavoritesPage>().BindingContext);
        }
    }
}
