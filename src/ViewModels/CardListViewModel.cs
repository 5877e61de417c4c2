/*
 * Drives the shopping basket screen: lines loaded from local storage, their net total, delivery
 * conditions fetched from a web service, the customer and the order description. The constructor
 * stores itself in a static field, so line view models reach it through GetInstance to refresh
 * totals or delete items. Saving writes the order header and links its lines in local storage,
 * then posts the header with its lines over REST and clears the basket. Errors from the post are
 * shown through the ShowException interaction, while delivery-condition fetch errors are
 * swallowed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using MobileEltaRaSale.Helpers;
using MobileEltaRaSale.Models;
using MobileEltaRaSale.RestAPI;
using MobileEltaRaSale.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Prism;
using Prism.Mvvm;
using Prism.Navigation;
using Refit;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Splat;
using Xamarin.Forms;
using Unit = System.Reactive.Unit;

namespace MobileEltaRaSale.ViewModels
{
    public class CardListViewModel : ViewModelBase, IActiveAware
    {
        readonly DataServices dataServices;
        private readonly INavigationService navigationService;
        decimal netTotal;
        /// <summary>
        /// Raised with an error message when sending the order fails; the view supplies the
        /// handler.
        /// </summary>
        public Interaction<string, string> ShowException => showException;
        readonly Interaction<string, string> showException = new Interaction<string, string>();

        public ReactiveCommand<Unit, Unit> RefreshCardLinesCommand { get; }
        public ReactiveCommand<Unit, Unit> LoadConnectedUserCommand { get; }
        public ReactiveCommand<Unit, Unit> RefreshNetTotalCommand { get; }
        public ReactiveCommand<Unit, Unit> SendOrderCommand { get; }
        public ReactiveCommand<Unit, Unit> GetDeliveryConditions { get; }


        [ObservableAsProperty]
        bool LoadingCardLines { get; }

        /// <summary>
        /// Runs synchronously and returns a completed task, so IsBusy is set and cleared within the
        /// same call; assigning BusketLines also recomputes NetTotal through its setter. Each line
        /// receives the navigation service so its select-product command can navigate.
        /// </summary>
        Task<Unit> RefreshCardLines()
        {
            IsBusy = true;
            this.BusketLines = dataServices.GetCardLines();
            BusketLines.ToList().ForEach(line => line.navigationService = navigationService);
            IsBusy = false;

            return Task.FromResult(Unit.Default);
        }

        public decimal NetTotal
        {
            get { return netTotal; }
            set { this.RaiseAndSetIfChanged(ref netTotal, value); }
        }

        private tbl_mg_order_fich_mobile _orderHead;
        public tbl_mg_order_fich_mobile OrderHead
        {
            get { return _orderHead; }
            set { this.RaiseAndSetIfChanged(ref _orderHead, value); }
        }
        private ObservableCollection<CardLineViewModel> _busketLines;
        public ObservableCollection<CardLineViewModel> BusketLines
        {
            get { return _busketLines; }
            set {
                this.RaiseAndSetIfChanged(ref _busketLines, value);
                // The total is recalculated from every line's net total each time the whole
                // collection is replaced; edits inside the collection do not pass through here,
                // which is why RefreshTotal exists.
                NetTotal = (decimal)_busketLines.Sum(c => c.fich_line_nettotal);
            }
        }
        private ObservableCollection<DeliveryCondition> _deliveryConditions;
        public ObservableCollection<DeliveryCondition> DeliveryConditionList
        {
            get { return _deliveryConditions; }
            set { this.RaiseAndSetIfChanged(ref _deliveryConditions, value); }
        }

        private DeliveryCondition _selectedDelivery;

        public DeliveryCondition SelectedDelivery
        {
            get => _selectedDelivery;
            set => this.RaiseAndSetIfChanged(ref _selectedDelivery, value);
        }

        private DeliveryCondition _Delivery1;

        public DeliveryCondition Delivery1
        {
            get => _Delivery1;
            set => this.RaiseAndSetIfChanged(ref _Delivery1, value);
        }
        private DeliveryCondition _Delivery2;

        public DeliveryCondition Delivery2
        {
            get => _Delivery2;
            set => this.RaiseAndSetIfChanged(ref _Delivery2, value);
        }
        private DeliveryCondition _Delivery3;

        public DeliveryCondition Delivery3
        {
            get => _Delivery3;
            set => this.RaiseAndSetIfChanged(ref _Delivery3, value);
        }
        private DeliveryCondition _Delivery4;

        public DeliveryCondition Delivery4
        {
            get => _Delivery4;
            set => this.RaiseAndSetIfChanged(ref _Delivery4, value);
        }
        private string orderDesc;

        public string OrderDescription
        {
            get => orderDesc;
            set => this.RaiseAndSetIfChanged(ref orderDesc, value);
        }
        private tbl_mg_arap _selectedUser;

        public tbl_mg_arap SelectedUser
        {
            get => _selectedUser;
            set => this.RaiseAndSetIfChanged(ref _selectedUser, value);
        }


        public bool IsActive { get; set; }

        public event EventHandler IsActiveChanged;

        /// <summary>
        /// Called by line view models after amount changes and by DeleteItem; sums the line net
        /// totals cast to decimal, giving 0 for an empty basket.
        /// </summary>
        public void RefreshTotal()
        {
            NetTotal = (decimal)_busketLines.Sum(c => c.fich_line_nettotal);
        }

        /// <summary>
        /// Holds the last constructed instance; GetInstance returns it, or null before any instance
        /// is built.
        /// </summary>
        static CardListViewModel instance;

        public CardListViewModel(INavigationService navigationService)
            : base (navigationService)
        {
            this.navigationService = navigationService;
            instance = this;
            Title = "Card List";
            dataServices = new DataServices();
            // The backing field is set directly, so the setter's total calculation is skipped
            // here.
            _busketLines = new ObservableCollection<CardLineViewModel>();
            DeliveryConditionList = new ObservableCollection<DeliveryCondition>();
            Delivery1 = new DeliveryCondition();
            Delivery2 = new DeliveryCondition();
            Delivery3 = new DeliveryCondition();
            Delivery4 = new DeliveryCondition();

            LoadConnectedUserCommand = ReactiveCommand.CreateFromObservable(LoadConnectedUser);

            RefreshCardLinesCommand = ReactiveCommand.CreateFromTask(RefreshCardLines);

            // LoadingCardLines mirrors whether the refresh command is currently running.
            RefreshCardLinesCommand.IsExecuting.ToPropertyEx(this, x => x.LoadingCardLines);

            // Sending is enabled only while the basket has at least one line and the description
            // is non-empty; DistinctUntilChanged avoids re-emitting the same state.
            var canSendOrder = this.WhenAnyValue(x => x.BusketLines.Count,
                c => c.OrderDescription.Length, (x, c) => x > 0 && c > 0).DistinctUntilChanged();


            SendOrderCommand = ReactiveCommand.Create(SaveOrder, canSendOrder);

            GetDeliveryConditions = ReactiveCommand.CreateFromTask(GetDeliveryConditionsImpl);
            GetDeliveryConditions.Execute().Subscribe();
        }


        async Task<Unit> GetDeliveryConditionsImpl()
        {
            try
            {
                var svc = RestService.For<IDeliveryCondition>(MGConstants.MainUrl);
                var parameters = new PostParams()
                {
                    sqlcommand = "select * from tbl_mg_delivery_condition",
                };

                // ConfigureAwait(true) resumes on the captured context, so the bound properties
                // below are set there.
                var delivery = await svc.GetDeliveryConditions(parameters).ConfigureAwait(true);
                DeliveryConditionList = delivery;


                SelectedDelivery = DeliveryConditionList.FirstOrDefault();
                // The four fixed slots take the first four entries in order; with fewer entries
                // the indexer throws, the catch below ends the method, and slots not yet reached
                // keep their previous values.
                Delivery1 = DeliveryConditionList[0];
                Delivery2 = DeliveryConditionList[1];
                Delivery3 = DeliveryConditionList[2];
                Delivery4 = DeliveryConditionList[3];

            }
            catch (Exception)
            {

            }
            return Unit.Default;
        }

        IObservable<Unit> LoadConnectedUser()
        {
            // Uses the first stored customer; if none exists, a placeholder with id -1 is built
            // from the name and phone that the last order saved in Settings.
            SelectedUser = dataServices.GetItems<tbl_mg_arap>().FirstOrDefault();
            OrderDescription = Settings.OrderDesc;

            if (SelectedUser == null)
            {
                SelectedUser = new tbl_mg_arap()
                {
                    arap_id = -1,
                    arap_name = Settings.ArapName,
                    arap_tel_home = Settings.PhoneNumber
                };
            }

            return Observable.Return(Unit.Default);
        }

        public static CardListViewModel GetInstance()
        {
            if (instance == null)
            {
                return null;
            }

            return instance;
        }

        public void DeleteItem(CardLineViewModel item)
        {
            dataServices.RemoveItemFromBusket(item.material_id);
            BusketLines.Remove(item);
            RefreshTotal();
        }

        void SaveOrder()
        {
            IsBusy = true;
            var item = new tbl_mg_order_fich();
            // A new GUID without hyphens, upper-cased, gives a 32-character order code.
            item.fich_code = Guid.NewGuid().ToString().Replace("-", "").ToUpper();
            item.fich_date = DateTime.Now;
            item.fich_discount = 0;
            item.fich_id = 0;
            item.fich_type_id = 12;
            item.fich_desc = OrderDescription;
            item.group_code = OrderDescription;
            item.inv_id = 0;
            item.ord_status_id = 1;
            item.ord_status_name = "Garasylyar";
            item.payplan_id = 0;
            item.plant_id = 1;
            item.p_id = 1;
            item.salesman_id = 1;
            // The selected delivery condition's name goes into security_code, or null when none is
            // selected.
            item.security_code = SelectedDelivery?.delivery_cond_name;
            item.T_ID = 1;
            item.wh_id = 1;
            item.spe_code = MGConstants.deviceid;
            item.fich_total = Convert.ToSingle(NetTotal);
            // A positive arap_id means a stored customer; otherwise, such as the -1 placeholder,
            // the device id stands in as customer code and the id is sent as 0.
            if (SelectedUser.arap_id > 0)
            {
                item.arap_code = SelectedUser.arap_code;
                item.arap_name = SelectedUser.arap_name;
                item.arap_id = SelectedUser.arap_id;
                item.arap_tel_home = SelectedUser.arap_tel_home;
            }
            else
            {
                item.arap_code = MGConstants.deviceid;
                item.arap_name = SelectedUser.arap_name;
                item.arap_id = 0;
                item.arap_tel_home = SelectedUser.arap_tel_home;
            }

            // Persisted so LoadConnectedUser can prefill the description, name and phone next
            // time.
            Settings.OrderDesc = OrderDescription;
            Settings.ArapName = SelectedUser.arap_name;
            Settings.PhoneNumber = SelectedUser.arap_tel_home;

            // The inserted header comes back with its fich_id, which each line takes before being
            // updated in storage, linking the lines to the order.
            var savedOrder = dataServices.InsertAndReturnObject<tbl_mg_order_fich>(item);
            foreach (var card in BusketLines)
            {
                card.fich_id = savedOrder.fich_id;
                dataServices.Update<CardLineViewModel>(card);
            }

            OrderHead = tbl_mg_order_fich.ConvertTo(item);
            // ToList copies the lines into a new list, so clearing BusketLines below leaves the
            // lines attached to OrderHead intact.
            OrderHead.Lines = BusketLines.ToList();
            // SendOrder is async void and is not awaited, so the basket is cleared while the
            // request may still be running; SendOrder resets IsBusy when it finishes.
            SendOrder();

            //clear basket
            BusketLines.Clear();
            NetTotal = decimal.Zero;
            OrderDescription = "";
        }

        public async void SendOrder()
        {
            // The Newtonsoft serializer uses the default contract resolver, so property names are
            // written as declared in the model.
            var svc = RestService.For<IOrder>(MGConstants.MainUrl, new RefitSettings()
            {
                ContentSerializer = new NewtonsoftJsonContentSerializer(new JsonSerializerSettings()
                {
                    ContractResolver = new DefaultContractResolver()
                })
            });

            try
            {
                await svc.SendOrder(OrderHead);
            }
            catch (Exception ex)
            {
                // Handle returns an observable; subscribing with empty handlers runs the
                // interaction and ignores its result or error.
                ShowException.Handle(ex.Message).Subscribe(_ => { }, _ => { });
            }

            // Reached after both success and failure, clearing the busy flag that SaveOrder set.
            IsBusy = false;

        }
    }
}
