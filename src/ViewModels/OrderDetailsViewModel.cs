/*
 * Shows the lines of one order. OnNavigatedTo takes a tbl_mg_order_fich from the "order" parameter
 * and runs LoadOrderDetailsCommand. The command builds an order-lines SQL command for its fich_id,
 * posts it through a Refit IOrder client and adds the returned lines to a SourceList. That list is
 * bound to OrderLinesList for the view, and IsLoading follows the command's IsExecuting.
 * CancelOrderCommand pushes the OrderCancelPage it is given as a popup, and GoBackCommand returns
 * through Prism navigation.
 */
using MobileEltaRaSale.Helpers;
using MobileEltaRaSale.Models;
using MobileEltaRaSale.RestAPI;
using Prism.Navigation;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Refit;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using DynamicData;
using MobileEltaRaSale.Views;
using Rg.Plugins.Popup.Services;

namespace MobileEltaRaSale.ViewModels
{
    public class OrderDetailsViewModel : ViewModelBase
    {
        public delegate void OpenForm();

        private readonly INavigationService navigationService;
        private OpenForm _openForm;
        public OpenForm OpenSelectorForm
        {
            get => _openForm;
            set => this.RaiseAndSetIfChanged(ref _openForm, value);
        }
        public OrderDetailsViewModel(INavigationService navigationService) : base(navigationService)
        {
            this.navigationService = navigationService;
            SelectedOrder = new tbl_mg_order_fich();
            // Bind keeps _orderLinesList in step with every later change to _orderLines, so
            // loading only has to add items to the SourceList.
            _orderLines.Connect()
                .Bind(out _orderLinesList)
                .DisposeMany().Subscribe();
            LoadOrderDetailsCommand = ReactiveCommand.CreateFromTask(LoadOrderDetails);
            // Until this assignment runs, IsLoading falls back to false through its null checks.
            isLoading = LoadOrderDetailsCommand.IsExecuting.ToProperty(this, x => x.IsLoading);
            // The empty handler marks failures as observed, so ReactiveUI does not route them to
            // its default exception handler. A failed load is dropped and the list keeps its
            // contents.
            LoadOrderDetailsCommand.ThrownExceptions.Subscribe(ex => { });
            GoBackCommand = ReactiveCommand.CreateFromTask(GoBack);
            CancelOrderCommand = ReactiveCommand.CreateFromTask<OrderCancelPage>(CancelOrder);
        }
        private ReadOnlyObservableCollection<OrderLine> _orderLinesList;
        public ReadOnlyObservableCollection<OrderLine> OrderLinesList => _orderLinesList;
        SourceList<OrderLine> _orderLines = new SourceList<OrderLine>();

        private tbl_mg_order_fich _selectedOrder;
        public tbl_mg_order_fich SelectedOrder { get => _selectedOrder; set => this.RaiseAndSetIfChanged(ref _selectedOrder, value); }

        public ReactiveCommand<Unit, Unit> LoadOrderDetailsCommand { get; }
        private ObservableAsPropertyHelper<bool> isLoading;
        public bool IsLoading => isLoading?.Value ?? false;

        public ReactiveCommand<Unit, Unit> GoBackCommand { get; }
        public ReactiveCommand<OrderCancelPage, Unit> CancelOrderCommand { get; }
        private async Task<Unit> CancelOrder(OrderCancelPage page)
        {
            await PopupNavigation.Instance.PushAsync(page);

            return Unit.Default;
        }
        private async Task<Unit> GoBack()
        {
            await navigationService.GoBackAsync();
            return Unit.Default;
        }

        private async Task<Unit> LoadOrderDetails()
        {
            var strCommand = SqlGenerator.GetOrderLines(SelectedOrder.fich_id);
            // Only sqlcommand carries the query. The remaining fields are filled with zeros and
            // today's date.
            var commandParams = new PostParams
            {
                arap_id = 0,
                device_id = 0,
                endDate = DateTime.Today,
                salesman_id = 0,
                startDate = DateTime.Today,
                sqlcommand = strCommand
            };
            var lineList = await RestService.For<IOrder>(MGConstants.MainUrl).GetOrderDetails(commandParams).ConfigureAwait(true);


            // Lines are appended rather than replaced, so each run of the command adds its results
            // to whatever the list already holds.
            _orderLines.AddRange(lineList);
            return Unit.Default;
        }
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            if (parameters.ContainsKey("order"))
            {
                SelectedOrder = parameters.GetValue<tbl_mg_order_fich>("order");
                // The error callback stops an exception from the Execute observable from surfacing
                // as an unhandled error in this subscription.
                LoadOrderDetailsCommand.Execute().Subscribe(_ => { }, ex => { });
            }
        }
    }
}
