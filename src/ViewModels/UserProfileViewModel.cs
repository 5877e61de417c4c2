/*
 * Shows the connected user's profile and their orders. On construction it reads any stored login
 * from DataServices and loads orders through the IOrder REST client into a SourceList bound to
 * OrderList. A watcher on the user's arap_code falls back to a not-connected state. The login
 * button either logs out or opens the login page, and a user passed back under the "user" key
 * marks the profile connected. The latest instance is reachable through Instance so a changed
 * order can be pushed in with UpdateOrder.
 */
using DynamicData;
using DynamicData.Binding;
using MobileEltaRaSale.Helpers;
using MobileEltaRaSale.Models;
using MobileEltaRaSale.RestAPI;
using MobileEltaRaSale.Services;
using Newtonsoft.Json;
using Prism.Navigation;
using ReactiveUI;
using Refit;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MobileEltaRaSale.ViewModels
{
    public class UserProfileViewModel : ViewModelBase
    {
        private readonly INavigationService navigationService;
        readonly DataServices dataServices = new DataServices();
        bool isConnected;
        bool isCreateNew;
        tbl_mg_arap selectedUser;
        string buttonText;
        SourceList<tbl_mg_order_fich> _orders = new SourceList<tbl_mg_order_fich>();
        private readonly ReadOnlyObservableCollection<tbl_mg_order_fich> _orderList;

        public bool IsConnected
        {
            get { return isConnected; }
            set => this.RaiseAndSetIfChanged(ref isConnected, value);
        }

        public bool IsCreateNew
        {
            get { return isCreateNew; }
            set => this.RaiseAndSetIfChanged(ref isCreateNew, value);
        }

        public tbl_mg_arap SelectedUser
        {
            get { return selectedUser; }
            set => this.RaiseAndSetIfChanged(ref selectedUser, value);
        }

        public string ButtonText
        {
            get { return buttonText; }
            set => this.RaiseAndSetIfChanged(ref buttonText, value);
        }

        public ReadOnlyObservableCollection<tbl_mg_order_fich> OrderList => _orderList;

        private ReactiveCommand<Unit, Unit> navigateToLoginCommand;
        private ReactiveCommand<Unit, Unit> getUserCommand;


        public ReactiveCommand<Unit, Unit> NavigateToLoginCommand
        {
            get
            {
                return navigateToLoginCommand ?? (navigateToLoginCommand = ReactiveCommand.Create(NavigateToLogin));
            }
        }

        public ReactiveCommand<Unit, Unit> GetUserCommand
        {
            get
            {
                return getUserCommand ?? (getUserCommand = ReactiveCommand.Create(GetConnectedUser));
            }
        }

        public ReactiveCommand<Unit, Unit> LoadOrderListCommand { get; }

        public ReactiveCommand<tbl_mg_order_fich, Unit> LoadOrderDetailsCommand { get; }

        private readonly ObservableAsPropertyHelper<bool> isLoading;
        public bool IsLoading => isLoading?.Value ?? false;

        /// <summary>
        /// Set by each constructor call, so Instance returns the most recently created view model.
        /// </summary>
        private static UserProfileViewModel instance;

        public UserProfileViewModel(INavigationService navigationService) : base(navigationService)
        {
            this.navigationService = navigationService;
            instance = this;
            SelectedUser = new tbl_mg_arap();
            _orders = new SourceList<tbl_mg_order_fich>();

            // A reset threshold of 25 makes a change set of more than 25 changes reset OrderList
            // rather than raise one notification per item, as when AddRange loads a long order
            // list.
            _orders.Connect()
                    .Bind(out _orderList, 25)
                    .DisposeMany()
                    .Subscribe();

            // WhenAnyValue emits the current command at once and it is handed to InvokeCommand;
            // the subscription is disposed right after, so later changes never trigger it.
            this.WhenAnyValue(d => d.GetUserCommand)
                 .Where(x => x != null)
                 .Select(x => Unit.Default)
                 .InvokeCommand(GetUserCommand)
                 .Dispose();

            // Fires whenever SelectedUser's arap_code is null or empty, including after a logout.
            // The flags are written through their fields, so no change notification is raised for
            // them, while ButtonText goes through its property.
            this.WhenAnyValue(d => d.SelectedUser.arap_code)
                    .Where(d => string.IsNullOrEmpty(d))
                    .Subscribe(d =>
                     {
                         SelectedUser.arap_name = "Ullanyjy bagly däl";
                         this.isConnected = false;
                         this.isCreateNew = false;

                         ButtonText = "Goşul";
                     });

            // The list loads once on construction; ThrownExceptions and the empty error handler
            // absorb any failure.
            LoadOrderListCommand = ReactiveCommand.CreateFromTask(LoadOrderList);
            LoadOrderListCommand.IsExecuting.ToProperty(this, x => x.IsLoading, out isLoading);

            LoadOrderListCommand.ThrownExceptions.Subscribe(ex => { });
            LoadOrderListCommand.Execute().Subscribe(_ => { }, ex => { });

            LoadOrderDetailsCommand = ReactiveCommand.CreateFromTask<tbl_mg_order_fich, Unit>(LoadOrderDetails);
        }

        public static UserProfileViewModel Instance => instance;

        public void UpdateOrder(tbl_mg_order_fich fich)
        {
            // Replaces the first stored order with the same fich_code; if none matches, the list
            // is left unchanged.
            foreach (var f in _orders.Items)
            {
                if (f.fich_code == fich.fich_code)
                {
                    _orders.Replace(f, fich);
                    return;
                }
            }
        }

        private async Task<Unit> LoadOrderDetails(tbl_mg_order_fich arg)
        {
            var param = new NavigationParameters();
            param.Add("order", arg);
            await navigationService.NavigateAsync("OrderDetailsPage", param);

            return Unit.Default;
        }

        private async Task<Unit> LoadOrderList()
        {
            // Matches orders whose arap_id equals the user's id when that id is positive, or whose
            // arap_code matches the device id. With arap_id 0, only the device-id clause can
            // match.
            var sql = string.Format("select * from tbl_mg_order_fich where " +
                                    "(((arap_id = {0}) and (arap_id >0) ) or (arap_code like '{1}'))", SelectedUser.arap_id, MGConstants.deviceid);

            PostParams param = new PostParams()
            {
                arap_id = 0,
                device_id = 0,
                endDate = DateTime.Today,
                startDate = DateTime.Today,
                salesman_id = 0,
                sqlcommand = sql
            };

            var api = RestService.For<IOrder>(MGConstants.MainUrl);

            // Clearing before the await keeps OrderList empty while the request runs and after a
            // failed one.
            _orders.Clear();

            var orders = await api.GetOrderList(param).ConfigureAwait(true);

            _orders.AddRange(orders);

            return Unit.Default;
        }

        private void GetConnectedUser()
        {
            // Takes the first stored login; without one, a new blank user is set and the flags
            // stay as they are.
            SelectedUser = dataServices.GetItems<tbl_mg_arap>().FirstOrDefault();

            if (SelectedUser == null)
            {
                SelectedUser = new tbl_mg_arap();
                return;
            }

            this.isConnected = true;

            this.buttonText = "Çyk";
        }

        private async void NavigateToLogin()
        {
            // When connected this logs out: the stored login is cleared and the replacement user
            // set here is picked up by the arap_code watcher when its code is empty.
            if (this.isConnected)
            {
                dataServices.ClearUserLogin();
                SelectedUser = new tbl_mg_arap();
            }
            else
            {
                await navigationService.NavigateAsync("UserConnectPage");
            }
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            if (parameters.ContainsKey("user"))
            {
                SelectedUser = parameters.GetValue<tbl_mg_arap>("user");
                // A user returned from the login page with a non-empty arap_code marks the profile
                // connected.
                if (SelectedUser.arap_code.Length > 0)
                {
                    isConnected = true;
                    ButtonText = "Çyk";
                }
            }
        }
    }
}
