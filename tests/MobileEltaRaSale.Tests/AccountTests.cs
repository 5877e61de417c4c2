/*
 * Drives the app's account screens end to end through their view models and pages against the REST
 * server: logging in, a wrong password or unreachable server, registering, a failed registration,
 * and the profile's order list and logging out. Each test starts the app, reaches the login page
 * through the profile tab's command, and then checks three things: what the profile shows, the
 * customer kept in the local database through DataAccess, and the server through Refit clients on
 * MGConstants.MainUrl. Every test uses a fresh phone number. That way, customers left on the
 * shared server by earlier runs cannot match its login or its checks.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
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
    public class AccountTests
    {
        /// <summary>
        /// The number is "+9936" followed by eight digits from 10000000 to 99999998, since Next
        /// excludes its upper bound; for example, 12345678 gives "+993612345678".
        /// </summary>
        static string NewPhone() => "+9936" + new Random().Next(10000000, 99999999);

        /// <summary>Opens the login page from the profile tab.</summary>
        static (App, UserProfileViewModel, UserConnectPage) Login()
        {
            // Asserting the texts the profile shows with no customer before opening the login page
            // makes each test begin signed out; the UserConnectPage left on top is what callers
            // then drive.
            var app = Phone.Start();
            app.Tabs().CurrentPage = app.Tab<UserProfilePage>();
            var profile = (UserProfileViewModel)app.Tab<UserProfilePage>().BindingContext;
            Assert.Equal(("Ullanyjy bagly däl", "Goşul"), (profile.SelectedUser.arap_name, profile.ButtonText));
            profile.NavigateToLoginCommand.Execute().Wait();
            return (app, profile, app.TopAs<UserConnectPage>());
        }

        static tbl_mg_arap StoredCustomer()
        {
            // SingleOrDefault gives null when no customer is stored and throws if two are, so the
            // checks also catch a customer saved twice.
            using var db = new DataAccess();
            return db.GetList<tbl_mg_arap>().SingleOrDefault();
        }

        [Fact]
        public void LoginKeepsTheCustomerAndTheProfileShowsIt()
        {
            var phone = NewPhone();
            var (app, profile, page) = Login();
            // The customer is registered straight on the server with a fresh phone, so only this
            // test's customer can match the login.
            RestService.For<IUser>(MGConstants.MainUrl).RegisterUser(new tbl_mg_arap { arap_name = "Merjen", arap_tel_home = phone, spe_code10 = "pass1", arap_code = "C" + phone }).Wait();
            var login = (UserConnectViewModel)page.BindingContext;
            // With phone and password still empty, the login command must be disabled.
            Assert.False(((System.Windows.Input.ICommand)login.LoginCommand).CanExecute(null));

            login.TelefonNo = phone;
            login.Password = "pass1";
            // Clicking the button bound to LoginCommand tests the page's binding as well as the
            // command.
            page.Find<Button>(b => b.Command == login.LoginCommand).SendClicked();

            Phone.Until(() => app.Top() is TabbedMainPage, "back on the profile");
            Assert.Equal(("Merjen", "Çyk"), (profile.SelectedUser.arap_name, profile.ButtonText));
            Assert.Equal(phone, StoredCustomer().arap_tel_home);
        }

        /// <summary>
        /// The two rows cover a wrong password with the server reachable, and the right password
        /// with the server unreachable; both must fail without leaving the page.
        /// </summary>
        [Theory]
        [InlineData("wrong", false)]
        [InlineData("pass1", true)]
        public void AWrongPasswordOrAnUnreachableServerLeavesTheLoginPageOpenAndStoresNothing(string password, bool offline)
        {
            var phone = NewPhone();
            var (app, profile, page) = Login();
            RestService.For<IUser>(MGConstants.MainUrl).RegisterUser(new tbl_mg_arap { arap_name = "Merjen", arap_tel_home = phone, spe_code10 = "pass1", arap_code = "C" + phone }).Wait();
            var login = (UserConnectViewModel)page.BindingContext;
            login.TelefonNo = phone;
            login.Password = password;
            if (offline)
                app.GoOffline();

            login.LoginCommand.Execute().Wait();
            // The assertions follow IsBusy turning false, so they see the state after the server's
            // answer has been handled.
            Phone.Until(() => !login.IsBusy, "the server's answer");

            Assert.Same(page, app.Top());
            Assert.Null(StoredCustomer());
            // An empty Unhandled list shows the failure was dealt with inside the app instead of
            // escaping it.
            Assert.Empty(Phone.Unhandled);
            // Going back must still work from the failed state and return to the tabs.
            login.GoBackCommand.Execute().Wait();
            Assert.IsType<TabbedMainPage>(app.Top());
        }

        [Fact]
        public void RegisterStoresTheCustomerAndSignsIn()
        {
            var phone = NewPhone();
            var (app, profile, login) = Login();
            ((UserConnectViewModel)login.BindingContext).NavigateToCreateUserCommand.Execute().Wait();
            var page = app.TopAs<CreateNewUserPage>();
            var register = (CreateNewUserViewModel)page.BindingContext;
            register.NewUser.arap_name = "Aýna";
            register.NewUser.arap_tel_home = phone;
            // A name and phone alone must not enable registering; the password is set only after
            // this check.
            Assert.False(((System.Windows.Input.ICommand)register.RegisterUserCommand).CanExecute(null));
            register.NewUser.spe_code10 = "secret";

            // Two clicks in a row: the single server match checked at the end shows the second
            // click must not register the customer twice.
            page.FindByName<Button>("btRegisterUser").SendClicked();
            page.FindByName<Button>("btRegisterUser").SendClicked();

            Phone.Until(() => app.Top() is TabbedMainPage && profile.ButtonText == "Çyk", "signed in on the profile");
            Assert.Equal(("Aýna", phone), (profile.SelectedUser.arap_name, profile.SelectedUser.arap_tel_home));
            Assert.True(profile.SelectedUser.arap_id > 0);
            Assert.Equal(phone, StoredCustomer().arap_tel_home);
            Assert.Single(RestService.For<IUser>(MGConstants.MainUrl).GetUser(new tbl_mg_arap { arap_tel_home = phone, spe_code10 = "secret" }).Result);
        }

        [Fact]
        public void ARegistrationThatFailsLeavesThePageOpenAndStoresNothing()
        {
            var (app, profile, login) = Login();
            ((UserConnectViewModel)login.BindingContext).NavigateToCreateUserCommand.Execute().Wait();
            var page = app.TopAs<CreateNewUserPage>();
            var register = (CreateNewUserViewModel)page.BindingContext;
            register.NewUser.arap_name = "Aýna";
            register.NewUser.arap_tel_home = NewPhone();
            register.NewUser.spe_code10 = "secret";
            app.GoOffline();
            Exception failure = null;

            // Subscribing with an error handler captures the command's failure instead of letting
            // it throw, so the test can wait for it.
            register.RegisterUserCommand.Execute().Subscribe(_ => { }, e => failure = e);

            // Waiting also for IsRunning to turn false lets the command finish before the page and
            // the local store are checked.
            Phone.Until(() => failure != null && !register.IsRunning, "the failed registration");
            Assert.Same(page, app.Top());
            Assert.Null(StoredCustomer());
            Assert.Empty(Phone.Unhandled);
        }

        [Fact]
        public void TheProfileListsTheOrdersAndLogsOut()
        {
            // An order is sent from the basket and its arrival on the server awaited before any
            // customer exists.
            var (app, page, card) = BasketTests.Basket(7);
            var description = BasketTests.SendOrder(card);
            BasketTests.ServerOrder(description);
            var phone = NewPhone();
            // The customer is registered on the server and saved straight into the local database,
            // so after Restart the profile must show it as signed in.
            var user = RestService.For<IUser>(MGConstants.MainUrl).RegisterUser(new tbl_mg_arap { arap_name = "Merjen", arap_tel_home = phone, spe_code10 = "pass1", arap_code = "C" + phone }).Result.Single();
            using (var db = new DataAccess())
                db.Insert(user);

            app = Phone.Restart();
            var profile = (UserProfileViewModel)app.Tab<UserProfilePage>().BindingContext;
            Assert.Equal("Merjen", profile.SelectedUser.arap_name);
            // The order was sent before this customer existed, so finding it by description shows
            // the profile lists the device's orders, not only the customer's.
            Phone.Until(() => profile.OrderList.Any(o => o.fich_desc == description), "this device's orders");

            // With a customer signed in, the same command logs out: the profile returns to its
            // signed-out texts and the local customer is removed.
            profile.NavigateToLoginCommand.Execute().Wait();
            Assert.Equal(("Ullanyjy bagly däl", "Goşul"), (profile.SelectedUser.arap_name, profile.ButtonText));
            Assert.Null(StoredCustomer());
        }
    }
}
