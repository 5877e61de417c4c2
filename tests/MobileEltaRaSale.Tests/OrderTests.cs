/*
 * Tests the order detail and cancel flow from the profile tab. SentOrder sends a basket of given
 * products through BasketTests' helpers, loads the profile's orders and returns the one whose
 * fich_desc matches the sent description. The tests then tap that order's row, open the cancel
 * popup from the details page and check the status both in the profile list and in the stored
 * order; offline, the details stay empty and a failed cancel changes nothing.
 */
using System.Linq;
using System.Reactive.Linq;
using MobileEltaRaSale.Models;
using MobileEltaRaSale.ViewModels;
using MobileEltaRaSale.Views;
using Rg.Plugins.Popup.Services;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xunit;

namespace MobileEltaRaSale.Tests
{
    public class OrderTests
    {
        /// <summary>Sends an order of these products and finds it in the profile's list.</summary>
        static (App, UserProfilePage, UserProfileViewModel, tbl_mg_order_fich) SentOrder(params int[] materialIds)
        {
            // The description returned by SendOrder is what identifies this order in both the
            // server's store and the profile's list.
            var (app, page, card) = BasketTests.Basket(materialIds);
            var description = BasketTests.SendOrder(card);
            BasketTests.ServerOrder(description);
            var profilePage = app.Tab<UserProfilePage>();
            app.Tabs().CurrentPage = profilePage;
            var profile = (UserProfileViewModel)profilePage.BindingContext;
            // Orders are loaded explicitly by command so the just-sent one is present before
            // Single looks it up.
            profile.LoadOrderListCommand.Execute().Wait();
            return (app, profilePage, profile, profile.OrderList.Single(o => o.fich_desc == description));
        }

        /// <summary>
        /// Two cases: a reason radio button picked by name, and none picked, where the stored
        /// reason is the second text given.
        /// </summary>
        [Theory]
        [InlineData("arzan", "Basga yerde has arzan bar")]
        [InlineData(null, "Bahalary halamady")]
        public void AnOrderShowsItsLinesAndACancelSetsStatus104WithTheReason(string pick, string reason)
        {
            var (app, profilePage, profile, order) = SentOrder(7, 10);
            var description = order.fich_desc;

            // The row is tapped by its index in OrderList, which is also the ListView's row order.
            profilePage.FindByName<ListView>("lstOrders").NotifyRowTapped(profile.OrderList.IndexOf(order));

            var detailsPage = app.TopAs<OrderDetailsPage>();
            var details = (OrderDetailsViewModel)detailsPage.BindingContext;
            Phone.Until(() => details.OrderLinesList.Count == 2, "the order's lines");
            Assert.Equal(new[] { 7, 10 }, details.OrderLinesList.Select(l => l.material_id).OrderBy(id => id));

            ((IButtonController)detailsPage.FindByName<Button>("btOpenCancelPage")).SendClicked();
            // The cancel page is a popup, so it sits on PopupNavigation's stack rather than the
            // app's navigation stack.
            var cancel = (OrderCancelPage)PopupNavigation.Instance.PopupStack.Last();
            if (pick != null)
                cancel.FindByName<SfRadioButton>(pick).IsChecked = true;
            // The free text typed here is stored in the order's group_code, as the assert below
            // shows.
            cancel.Find<Entry>(e => true).Text = "too late";
            cancel.Find<Button>(b => b.Command != null).SendClicked();

            // A successful cancel closes the popup, so its leaving the stack marks the end of the
            // request.
            Phone.Until(() => !PopupNavigation.Instance.PopupStack.Contains(cancel), "the popup closed");
            var stored = BasketTests.ServerOrder(description);
            // The stored order carries status 104 with its status name, the chosen reason in
            // spe_code and the typed text in group_code.
            Assert.Equal((104, "Ýatyryldy", reason, "too late"), (stored.ord_status_id, stored.ord_status_name, stored.spe_code, stored.group_code));
            // The profile's own copy of the order is updated to 104 as well.
            Assert.Equal(104, profile.OrderList.Single(o => o.fich_desc == description).ord_status_id);
        }

        [Fact]
        public void OfflineTheDetailsOpenEmptyAndAFailedCancelLeavesTheOrderAsItWas()
        {
            var (app, profilePage, profile, order) = SentOrder(7);
            var description = order.fich_desc;
            // Going offline only after the order is sent, so sending still reaches the server.
            app.GoOffline();

            profilePage.FindByName<ListView>("lstOrders").NotifyRowTapped(profile.OrderList.IndexOf(order));
            var detailsPage = app.TopAs<OrderDetailsPage>();
            ((IButtonController)detailsPage.FindByName<Button>("btOpenCancelPage")).SendClicked();
            var cancel = (OrderCancelPage)PopupNavigation.Instance.PopupStack.Last();
            // The cancel fails against the dead port: the popup stays open and the order keeps
            // status 1.
            cancel.ViewModel.CloseActiveWindowCommand.Execute().Wait();

            Assert.Contains(cancel, PopupNavigation.Instance.PopupStack);
            Assert.Empty(((OrderDetailsViewModel)detailsPage.BindingContext).OrderLinesList);
            Assert.Equal(1, order.ord_status_id);
            // Back online so the server's copy can be read, confirming it too still has status 1.
            app.GoOnline();
            Assert.Equal(1, BasketTests.ServerOrder(description).ord_status_id);
            Assert.Empty(Phone.Unhandled);
        }
    }
}
