/*
 * Represents one basket line in the cart view, with commands that change its quantity through
 * DataServices, remove it, or open its product. Quantity changes and deletions go through the
 * shared CardListViewModel instance, so its net total is recomputed after each change. A
 * constructor subscription keeps the line amount from going above the stock amount.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using MobileEltaRaSale.Models;
using MobileEltaRaSale.Services;
using Newtonsoft.Json;
using Prism.Navigation;
using ReactiveUI;
using SQLite;

namespace MobileEltaRaSale.ViewModels
{
    public class CardLineViewModel : tbl_mg_order_fich_line
    {
        private readonly DataServices dataServices;

        private IReactiveCommand _incrementItemInBusketCommand;
        public IReactiveCommand IncrementItemInBusketCommand => _incrementItemInBusketCommand ?? (_incrementItemInBusketCommand = ReactiveCommand.Create(IncrementItemInBusket));

        private IReactiveCommand _decrementItemInBusketCommand;
        public IReactiveCommand DecrementItemInBusketCommand => _decrementItemInBusketCommand ?? (_decrementItemInBusketCommand = ReactiveCommand.Create(DecrementItemInBusket));

        public ReactiveCommand<Unit, Unit> DeleteCardItemCommand { get; }

        [Ignore, JsonIgnore]
        public INavigationService navigationService { get; set; }

        public ReactiveCommand<Unit, Unit> SelectProductCommand { get; }

        void DecrementItemInBusket()
        {
            dataServices.DecrementAmountCardItemInBusket(this);
            CardListViewModel.GetInstance().RefreshTotal();
        }

        void IncrementItemInBusket()
        {
            // Increments are refused when no stock is recorded, or when the amount already equals
            // or exceeds stock; with stock 5 and amount 5 the method returns without changing
            // anything.
            if (mat_whousetotal_amount <= 0)
                return;
            if (mat_whousetotal_amount <= this.fich_line_amount)
                return;

            dataServices.IncrementAmountCardItemInBusket(this);
            CardListViewModel.GetInstance().RefreshTotal();
        }

        public CardLineViewModel()
        {
            dataServices = new DataServices();
            DeleteCardItemCommand = ReactiveCommand.Create(DeleteCardItem);
            SelectProductCommand = ReactiveCommand.CreateFromObservable(SelectProduct);

            // Whenever the amount rises above a positive stock value it is clamped back; with
            // stock 3, setting the amount to 7 resets it to 3. A stock of zero or less turns the
            // clamp off.
            this.WhenAnyValue(f => f.fich_line_amount).Where(f => f > mat_whousetotal_amount && mat_whousetotal_amount > 0)
                .Subscribe(f => {
                    fich_line_amount = mat_whousetotal_amount;
                });
        }

        /// <summary>
        /// Builds a product view model from this line, with the line price as the sale price, and
        /// runs its select command using this line's navigation service.
        /// </summary>
        IObservable<Unit> SelectProduct() => new ProductItemViewModel
        {
            material_id = material_id,
            material_code = material_code,
            material_name = material_name,
            mat_sale_price = fich_line_price,
            mat_whousetotal_amount = mat_whousetotal_amount,
            navigationService = navigationService
        }.SelectProductCommand.Execute();

        void DeleteCardItem()
        {
           CardListViewModel.GetInstance().DeleteItem(this);
        }

    }
}
