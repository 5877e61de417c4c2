/*
 * Drives the basket end to end from the home tab: adding products, changing amounts, deleting
 * lines, choosing a delivery condition, sending an order and finding it with its lines on the
 * server. It also covers sending while offline, the stock limit on the plus button, when sending
 * is enabled, and opening a product from a line's image. Basket, SendOrder and ServerOrder are
 * also used by AccountTests to place an order before other checks. The assertions rely on the
 * server's data as they state it. Home lists 22 products, product 22 costs 19 with 3 in stock, and
 * product 1 costs 18.5.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Windows.Input;
using FFImageLoading.Forms;
using MobileEltaRaSale.Data;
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
    public class BasketTests
    {
        /// <summary>Puts the products into the basket from their home rows and opens My Cards.</summary>
        internal static (App, CardListPage, CardListViewModel) Basket(params int[] materialIds)
        {
            // Home must list all 22 products before adding. Each id's AddToCard runs once, so
            // Basket(22, 1) gives two lines. The wait also needs the fourth delivery condition's
            // name, so delivery conditions have loaded before the caller picks one.
            var app = Phone.Start();
            var home = (MainPageViewModel)app.Tab<MainPage>().BindingContext;
            Phone.Until(() => home.LatestProducts.Count == 22, "home products");
            foreach (var id in materialIds)
                ((ICommand)home.LatestProducts.First(p => p.material_id == id).AddToCardCommand).Execute(null);
            ((ICommand)home.GoToCardCommand).Execute(null);
            var page = app.Tab<CardListPage>();
            var card = (CardListViewModel)page.BindingContext;
            Phone.Until(() => card.BusketLines.Count == materialIds.Length && card.Delivery4.delivery_cond_name != null, "basket and delivery conditions");
            return (app, page, card);
        }

        internal static string SendOrder(CardListViewModel card)
        {
            // A Guid in N form is 32 hex digits without hyphens, making the description unique to
            // this run and plain enough to sit inside ServerOrder's SQL quotes.
            var description = "order " + Guid.NewGuid().ToString("N");
            card.OrderDescription = description;
            card.SelectedUser.arap_name = "Aman";
            card.SelectedUser.arap_tel_home = "+99365000000";
            card.SendOrderCommand.Execute().Wait();
            return description;
        }

        internal static tbl_mg_order_fich ServerOrder(string description)
        {
            var orders = RestService.For<IOrder>(MGConstants.MainUrl);
            tbl_mg_order_fich order = null;
            // Single requires exactly one server order with the description, which the unique
            // description makes possible.
            Phone.Until(() => (order = orders.GetOrderList(new PostParams { sqlcommand = $"select * from tbl_mg_order_fich where fich_desc = '{description}'" }).Result.Single()) != null, "the order on the server");
            return order;
        }

        [Fact]
        public void TheBasketSendsTheOrderWithItsLinesAndEmpties()
        {
            var (app, page, card) = Basket(22, 1);
            var line = card.BusketLines.First(l => l.material_id == 22);
            ((ICommand)line.IncrementItemInBusketCommand).Execute(null);
            ((ICommand)line.DecrementItemInBusketCommand).Execute(null);
            // One plus and then one minus bring the amount back to 1.
            Assert.Equal(1, line.fich_line_amount);
            // One of each: 19 for product 22 plus 18.5 for product 1 gives 37.5.
            Assert.Equal(19 + 18.5m, card.NetTotal);
            card.BusketLines.First(l => l.material_id == 1).DeleteCardItemCommand.Execute().Wait();
            Assert.Equal(new[] { 22 }, card.BusketLines.Select(l => l.material_id));
            Assert.Equal(19m, card.NetTotal);

            // Checking the page's third radio button must select the third delivery condition.
            page.FindByName<RadioButton>("del3").IsChecked = true;
            Assert.Same(card.DeliveryConditionList[2], card.SelectedDelivery);
            var description = SendOrder(card);

            // Sending empties the basket, sets the total to 0 and keeps the description, name and
            // phone in Settings.
            Assert.Empty(card.BusketLines);
            Assert.Equal(0m, card.NetTotal);
            Assert.Equal((description, "Aman", "+99365000000"), (Settings.OrderDesc, Settings.ArapName, Settings.PhoneNumber));
            var order = ServerOrder(description);
            // The server order totals 19, with the chosen delivery condition's name in
            // security_code and the device id in arap_code.
            Assert.Equal((19f, card.DeliveryConditionList[2].delivery_cond_name, MGConstants.deviceid), (order.fich_total, order.security_code, order.arap_code));
            var lines = RestService.For<IOrder>(MGConstants.MainUrl).GetOrderDetails(new PostParams { sqlcommand = SqlGenerator.GetOrderLines(order.fich_id) }).Result;
            Assert.Equal((22, 1m), (lines.Single().material_id, lines.Single().fich_line_amount));

            // Adding product 22 again and deleting that new line must leave the sent order's line,
            // the only one with a fich_id above 0, in the local database.
            var home = (MainPageViewModel)app.Tab<MainPage>().BindingContext;
            ((ICommand)home.LatestProducts.First(p => p.material_id == 22).AddToCardCommand).Execute(null);
            card.RefreshCardLinesCommand.Execute().Wait();
            card.BusketLines.Single().DeleteCardItemCommand.Execute().Wait();
            using (var db = new DataAccess())
                Assert.Equal(22, db.GetList<CardLineViewModel>().Single(l => l.fich_id > 0).material_id);
        }

        [Fact]
        public void AnOrderThatCannotBeUploadedIsKeptLocallyAndTheFailureShown()
        {
            var (app, _, _) = Basket(22);
            // Going offline after the basket is filled, then opening the tabs again, makes the
            // basket page load while the server cannot be reached.
            app.GoOffline();
            var tabs = app.OpenTabsAgain();
            var page = tabs.Children.OfType<CardListPage>().Single();
            tabs.CurrentPage = page;
            var card = (CardListViewModel)page.BindingContext;
            Phone.Until(() => card.BusketLines.Count == 1, "the basket");
            // Offline, no delivery condition is selected.
            Assert.Null(card.SelectedDelivery);
            string shown = null;
            // The handler records the text the app shows for the failure and answers the
            // interaction with it.
            card.ShowException.RegisterHandler(i => i.SetOutput(shown = i.Input));

            var description = SendOrder(card);

            Phone.Until(() => shown != null && !card.IsBusy, "the failure shown");
            // Even though the upload fails, the basket is emptied and the order is kept in the
            // local database, found here by its description.
            Assert.Empty(card.BusketLines);
            using (var db = new DataAccess())
                Assert.Equal(description, db.GetList<tbl_mg_order_fich>().Single().fich_desc);
            Assert.Empty(Phone.Unhandled);
        }

        [Fact]
        public void PlusStopsAtTheStockAndSendingNeedsLinesAndADescription()
        {
            var (app, page, card) = Basket(22);
            var line = card.BusketLines.Single();
            for (int i = 0; i < 4; i++)
                ((ICommand)line.IncrementItemInBusketCommand).Execute(null);
            // Four presses stop at 3, the product's stock, so the total is 3 × 19 = 57.
            Assert.Equal(3, line.fich_line_amount);
            Assert.Equal(57m, card.NetTotal);

            // The send command needs a non-empty description and at least one line: an empty
            // description disables it, and deleting the last line disables it again.
            card.OrderDescription = "";
            Assert.False(((ICommand)card.SendOrderCommand).CanExecute(null));
            card.OrderDescription = "at the door";
            Assert.True(((ICommand)card.SendOrderCommand).CanExecute(null));
            line.DeleteCardItemCommand.Execute().Wait();
            Assert.False(((ICommand)card.SendOrderCommand).CanExecute(null));
        }

        [Fact]
        public void TappingALineImageOpensItsProduct()
        {
            var (app, page, card) = Basket(22);
            var list = page.FindByName<ListView>("lstBusketLines");
            // The first templated cell is product 22's line, the only one in the basket.
            var cell = (ViewCell)((ITemplatedItemsView<Cell>)list).TemplatedItems[0];

            // Tapping the line's image must open the detail page of that line's product.
            cell.View.Find<CachedImage>(i => true).Tap();

            var detail = (ProductDetailViewModel)app.TopAs<ProductDetailPage>().BindingContext;
            Assert.Equal(22, detail.SelectedProduct.material_id);
        }
    }
}
