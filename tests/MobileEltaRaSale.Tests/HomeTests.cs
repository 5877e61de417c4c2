/*
 * Checks the home tab: once started, its product, category and advert lists fill from the server,
 * the basket badge starts at zero and the basket icon switches to the My Cards tab. The "show all"
 * labels open a product list for their spe_code, which pages, refreshes and, with the server
 * unreachable, fails a refresh without an unhandled error.
 */
using System.Linq;
using System.Reactive.Linq;
using MobileEltaRaSale.ViewModels;
using MobileEltaRaSale.Views;
using Syncfusion.XForms.BadgeView;
using Xamarin.Forms;
using Xunit;

namespace MobileEltaRaSale.Tests
{
    public class HomeTests
    {
        [Fact]
        public void HomeFillsItsListsFromTheServerAndTheBasketIconSelectsMyCards()
        {
            var app = Phone.Start();
            var page = app.Tab<MainPage>();
            var home = (MainPageViewModel)page.BindingContext;

            // All seven lists are awaited in one condition, since each fills on its own load and
            // they may finish in any order.
            Phone.Until(() => home.LatestProducts.Count == 22 && home.DiscountProducts.Count == 4 && home.PromoProducts.Count == 3
                && home.ShopProducts.Count == 3 && home.CategoryList.Count == 4 && home.Adverts.Count == 3 && home.Adverts2.Count == 2, "home lists");
            Assert.All(home.LatestProducts, p => Assert.Equal("New", p.spe_code));
            // The badge reads "0" because each start uses a fresh local db with an empty basket.
            Assert.Equal("0", page.Find<SfBadgeView>(b => true).BadgeText);

            // The basket icon is found by its file image source and tapped through its gesture
            // recognizer.
            page.Find<Image>(i => i.Source is FileImageSource f && f.File == "shopping_basket").Tap();

            Assert.IsType<CardListPage>(app.Tabs().CurrentPage);
        }

        [Fact]
        public void ShowAllOpensTheProductsOfThatSpeCodeAndPages()
        {
            var app = Phone.Start();
            var page = app.Tab<MainPage>();

            // The "show all" labels are told apart only by their tap recognizer's
            // CommandParameter, which is also the spe_code whose products open.
            page.Find<Label>(l => l.GestureRecognizers.OfType<TapGestureRecognizer>().Any(t => "Discount".Equals(t.CommandParameter))).Tap();
            var list = (ProductListViewModel)app.TopAs<ProductListPage>().BindingContext;
            Phone.Until(() => list.ProductList?.Count == 4, "discount products");
            Assert.All(list.ProductList, p => Assert.Equal("Discount", p.spe_code));
            Assert.Equal("Discount", list.CaptionText);

            // Popping back to home is needed before the next label can be found and tapped on it.
            app.Navigation().PopAsync().Wait();
            page.Find<Label>(l => l.GestureRecognizers.OfType<TapGestureRecognizer>().Any(t => "New".Equals(t.CommandParameter))).Tap();
            list = (ProductListViewModel)app.TopAs<ProductListPage>().BindingContext;
            Phone.Until(() => list.ProductList?.Count == 20, "first page");
            list.LoadMoreCommand.Execute().Wait();
            Assert.Equal(22, list.ProductList.Count);
            // After the second page there are 22 distinct ids, so the two pages do not overlap.
            Assert.Equal(22, list.ProductList.Select(p => p.material_id).Distinct().Count());

            list.RefreshCommand.Execute().Wait();
            Phone.Until(() => list.ProductList.Count == 20, "the list loaded again");

            // Refresh against a dead port must end with IsBusy false and no error reaching
            // ReactiveUI's default handler.
            app.GoOffline();
            list.RefreshCommand.Execute().Wait();
            Phone.Until(() => !list.IsBusy, "the failed refresh");
            Assert.Empty(Phone.Unhandled);
        }
    }
}
