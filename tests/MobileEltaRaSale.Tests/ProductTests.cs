/*
 * Tests product rows and the product detail page. Rows on the home list add to the basket only
 * when stock is above zero, count amounts up and down and save favourites; rows fetched without a
 * running discount must not be held alive by a timer once dropped. The detail page shows the same
 * row instance, its images and a basket button, opens a zoom page and, offline, ends its image
 * load empty without an unhandled error.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Reactive.Linq;
using System.Windows.Input;
using MobileEltaRaSale.Helpers;
using MobileEltaRaSale.Models;
using MobileEltaRaSale.RestAPI;
using MobileEltaRaSale.ViewModels;
using MobileEltaRaSale.Views;
using Refit;
using Xamarin.Forms;
using Xunit;

namespace MobileEltaRaSale.Tests
{
    public class ProductTests
    {
        /// <summary>
        /// Waits for the latest and discount lists, the ones the tests below pick rows from.
        /// </summary>
        static MainPageViewModel Home(App app)
        {
            var home = (MainPageViewModel)app.Tab<MainPage>().BindingContext;
            Phone.Until(() => home.LatestProducts.Count == 22 && home.DiscountProducts.Count == 4, "home products");
            return home;
        }

        [Fact]
        public void ARowAddsToTheBasketOnlyWithStockCountsAndSavesAFavourite()
        {
            var app = Phone.Start();
            var home = Home(app);
            var row = home.LatestProducts.First(p => p.material_id == 1);
            // Picks any row with zero or negative stock to show the add is refused.
            var outOfStock = home.LatestProducts.First(p => p.mat_whousetotal_amount <= 0);

            ((ICommand)outOfStock.AddToCardCommand).Execute(null);
            // The refused add leaves both the row's Amount and the home basket count at 0.
            Assert.Equal(0, outOfStock.Amount);
            Assert.Equal(0, home.ItemsInCart);

            ((ICommand)row.AddToCardCommand).Execute(null);
            Assert.Equal(1, row.Amount);
            Assert.Equal("Sebetde", row.ButtonText);
            Assert.Equal(1, home.ItemsInCart);

            ((ICommand)row.IncrementAmountCommand).Execute(null);
            Assert.Equal(2, row.Amount);
            ((ICommand)row.DecrementAmountCommand).Execute(null);
            ((ICommand)row.DecrementAmountCommand).Execute(null);
            Assert.Equal(0, row.Amount);
            Assert.Equal(0, home.ItemsInCart);

            // Saving a favourite switches the row's heart image and puts only product 1 in the
            // favourites tab.
            row.AddItemToFavoritesCommand.Execute().Wait();
            Assert.Equal("heart_selected16px", row.FavoritesImageName);
            var favourites = (FavoritesViewModel)app.Tab<FavoritesPage>().BindingContext;
            favourites.RefreshItemsCommand.Execute().Wait();
            Assert.Equal(new[] { 1 }, favourites.Items.Select(f => f.material_id));
        }

        [Fact]
        public void RowsWithoutARunningDiscountKeepNoTimerAlive()
        {
            Phone.Start();
            // The rows are fetched in a separate method so that no strong reference to them stays
            // in this method.
            var rows = PromoRows();

            // Collect, wait for finalizers, collect again, so anything freed only after
            // finalization is gone too.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();

            // If any row stayed alive, something such as a timer would still be holding it.
            Assert.DoesNotContain(rows, r => r.IsAlive);
        }

        /// <summary>
        /// NoInlining keeps the fetched rows in this method's own frame, which ends before the
        /// collection, so only the weak references reach the test.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static WeakReference[] PromoRows() => RestService.For<IProduct>(MGConstants.MainUrl)
            .GetProductsByParams(new PostParams { sqlcommand = "select * from v_mg_products where spe_code like 'Promo'" }).Result
            .Select(p => new WeakReference(p)).ToArray();

        [Fact]
        public void DetailShowsTheProductItsImagesAddsToTheBasketAndZooms()
        {
            var app = Phone.Start();
            var home = Home(app);
            var row = home.LatestProducts.First(p => p.material_id == 1);

            row.SelectProductCommand.Execute().Wait();
            var page = app.TopAs<ProductDetailPage>();
            var detail = (ProductDetailViewModel)page.BindingContext;
            // Selecting a row passes that very row object to the detail view model, not a copy.
            Assert.Same(row, detail.SelectedProduct);
            // Product 1 has three images, each carrying its material id.
            Phone.Until(() => detail.ProductImageList.Count == 3, "the product's images");
            Assert.All(detail.ProductImageList, i => Assert.Equal(1, i.material_id));
            var button = page.FindByName<Button>("btAddToCard");
            Assert.Equal("Sebede at", button.Text);

            ((IButtonController)button).SendClicked();

            Assert.Equal("Sebetde", button.Text);
            Assert.Equal(Color.FromHex("#3e64ff"), button.BackgroundColor);
            Assert.False(button.IsEnabled);
            using (var db = new Data.DataAccess())
                Assert.Equal(1, db.ItemsCountInCart());

            var image = detail.ProductImageList[1];
            // Zooming the second image opens a zoom page holding that same image object.
            image.GoToZoomImagePageCommand.Execute(image).Wait();
            var zoom = (ImageZoomViewModel)app.TopAs<ImageZoomPage>().BindingContext;
            Assert.Same(image, zoom.SelectedImage);

            // Going back from zoom returns to the same detail page instance.
            zoom.GoBackCommand.Execute().Wait();
            Assert.Same(page, app.TopAs<ProductDetailPage>());

            detail.GoBackCommand.Execute().Wait();
            // The detail for product 4 opens offline, so only its image load is made to fail.
            app.GoOffline();
            home.LatestProducts.First(p => p.material_id == 4).SelectProductCommand.Execute().Wait();
            var offline = (ProductDetailViewModel)app.TopAs<ProductDetailPage>().BindingContext;
            Assert.Equal(4, offline.SelectedProduct.material_id);
            // The pause lets the image load begin, so the wait below cannot pass just because
            // LoadingImages has not been set yet.
            Thread.Sleep(500);
            Phone.Until(() => !offline.LoadingImages, "the failed image load");
            Assert.Empty(offline.ProductImageList);
            Assert.Empty(Phone.Unhandled);
        }
    }
}
