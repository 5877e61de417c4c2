/*
 * Follows one favourite from the home page's promo row through the favourites tab: it is listed,
 * added to the basket, opened in detail by tapping its image and deleted, with the local db
 * checked after the basket add and the delete.
 */
using System.Linq;
using System.Reactive.Linq;
using System.Windows.Input;
using FFImageLoading.Forms;
using MobileEltaRaSale.Data;
using MobileEltaRaSale.Models;
using MobileEltaRaSale.ViewModels;
using MobileEltaRaSale.Views;
using Xamarin.Forms;
using Xunit;

namespace MobileEltaRaSale.Tests
{
    public class FavouritesTests
    {
        [Fact]
        public void ASavedFavouriteShowsGoesIntoTheBasketOpensItsProductAndIsDeleted()
        {
            var app = Phone.Start();
            var home = (MainPageViewModel)app.Tab<MainPage>().BindingContext;
            Phone.Until(() => home.PromoProducts.Count == 3, "promo products");
            // Product 9 is a promo product, so the favourite is saved from the home list before
            // the favourites tab is opened.
            home.PromoProducts.First(p => p.material_id == 9).AddItemToFavoritesCommand.Execute().Wait();

            var page = app.Tab<FavoritesPage>();
            app.Tabs().CurrentPage = page;
            var favourites = (FavoritesViewModel)page.BindingContext;
            // The tab is refreshed by command so that Items reflects the favourite just saved.
            favourites.RefreshItemsCommand.Execute().Wait();
            var item = favourites.Items.Single();
            Assert.Equal(9, item.material_id);

            item.AddToCardCommand.Execute().Wait();
            Assert.Equal("shopping_cart_loaded", item.CartAddedImage);
            using (var db = new DataAccess())
                Assert.Equal(1, db.FindInBusket(9).fich_line_amount);

            // The first templated row of the favourites ListView holds the CachedImage whose tap
            // opens the product's detail page.
            var cell = (ViewCell)((ITemplatedItemsView<Cell>)page.Find<ListView>(l => true)).TemplatedItems[0];
            cell.View.Find<CachedImage>(i => true).Tap();
            Assert.Equal(9, ((ProductDetailViewModel)app.TopAs<ProductDetailPage>().BindingContext).SelectedProduct.material_id);

            item.DeleteFavoriyeItemCommand.Execute().Wait();
            Assert.Empty(favourites.Items);
            using (var db = new DataAccess())
                Assert.Empty(db.GetList<FavoritesProduct>());
        }
    }
}
