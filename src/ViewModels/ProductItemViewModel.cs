/*
 * A product row that extends Product with commands for the cart, item amounts and favorites, plus
 * state for showing a discount. Constructor subscriptions react to Product fields: a positive
 * material_id runs CheckInFavorites to set the heart icon, spe_code10 is parsed as a discount end
 * date, and a non-empty spe_code3 shows the discount label. While IsDiscountTimerVisible is true,
 * a one-second interval recomputes PromoDate as the time left until DiscountEndDate and turns the
 * timer off once that time passes. Adding and decrementing go through DataServices and then
 * refresh the cart counts shown elsewhere.
 */
using MobileEltaRaSale.Helpers;
using MobileEltaRaSale.Models;
using MobileEltaRaSale.Services;
using Prism.Navigation;
using ReactiveUI;
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace MobileEltaRaSale.ViewModels
{
    public class ProductItemViewModel : Product
    {
        #region Fields
        IReactiveCommand _addToCardCommand;
        IReactiveCommand _incrementAmountCommand;
        IReactiveCommand _decrementAmountCommand;
        DataServices dataService;
        string _favoriteImageName;
        TimeSpan _promoDate;
        bool isDiscountTimerVisible;
        DateTime _discEndDate;
        bool _isDiscountLabelVisible;
        #endregion
        #region Constructors
        public ProductItemViewModel()
        {
            dataService = new DataServices();
            SelectProductCommand = ReactiveCommand.CreateFromObservable(SelectProduct);
            AddItemToFavoritesCommand = ReactiveCommand.Create(AddItemToFavorites);
            FavoritesImageName = "hearts_100px";
            CheckInFavoritesCommand = ReactiveCommand.CreateFromObservable(CheckInFavorites);
            // The filter skips zero and negative ids, including the value before the fields are
            // filled. Each later positive id rechecks the favorites store.
            this.WhenAnyValue(x => x.material_id)
                .Where(x => x > 0)
                .Select(x => Unit.Default)
                .InvokeCommand(CheckInFavoritesCommand);
            // The 1900 value lasts only until the handler below runs, because TryParse always
            // assigns its out argument.
            DateTime discDate = new DateTime(1900, 01, 01);
            // PromoDate shows one hour until the first timer tick replaces it.
            PromoDate = new TimeSpan(1, 0, 0);
            this.WhenAnyValue(x => x.spe_code10).Where(f => !String.IsNullOrEmpty(f)).Subscribe((f) =>
            {
                try
                {
                    // TryParse does not throw on bad text. On failure it sets discDate to
                    // DateTime.MinValue, which hides the timer and stores that minimum as
                    // DiscountEndDate.
                    DateTime.TryParse(f, out discDate);
                }
                catch
                {
                }
                IsDiscountTimerVisible = discDate > DateTime.Now;
                DiscountEndDate = discDate;
            });
            // A null or empty spe_code3 hides the discount label; any other text shows it.
            this.WhenAnyValue(x => x.spe_code3).Select(x => !String.IsNullOrEmpty(x)).Subscribe(x => IsDiscountLabelVisible = x);

            // Switch drops the previous interval every time the flag changes. True starts a fresh
            // one-second timer and false switches to an empty sequence, so ticking stops. For
            // example, with DiscountEndDate 90 seconds ahead, PromoDate reads about 1:30, then
            // 1:29, and so on until the end time passes.
            this.WhenAnyValue(x => x.IsDiscountTimerVisible)
                .Select(visible => visible ? Observable.Interval(TimeSpan.FromSeconds(1)) : Observable.Empty<long>())
                .Switch()
                .Subscribe(f =>
                {
                    Observable.FromAsync(async (d) =>
                    {
                        await Task.Run(() =>
                        {
                            // Both properties are set inside Task.Run, on a thread-pool thread, so
                            // their change notifications are raised from that thread.
                            PromoDate = DiscountEndDate.Subtract(DateTime.Now);
                            // Setting the flag to false here makes Switch drop the interval. The
                            // last PromoDate written can therefore be slightly negative: a tick
                            // 0.5 seconds after the end writes minus 0.5 seconds and then stops
                            // the timer.
                            IsDiscountTimerVisible = DiscountEndDate > DateTime.Now;
                        }).ConfigureAwait(false);
                    }).Subscribe();
                });
        }
        #endregion

        #region Properties

        public INavigationService navigationService { get; set; }
        public string FavoritesImageName
        {
            get => _favoriteImageName;
            set
            {
                SetValue(ref _favoriteImageName, value);
            }
        }
        public TimeSpan PromoDate
        {
            get => _promoDate;
            set
            {
                SetValue(ref _promoDate, value);
            }
        }
        public bool IsDiscountTimerVisible
        {
            get => isDiscountTimerVisible;
            set
            {
                SetValue(ref isDiscountTimerVisible, value);
            }
        }
        public DateTime DiscountEndDate
        {
            get => _discEndDate;
            set
            {
                SetValue(ref _discEndDate, value);
            }
        }
        public bool IsDiscountLabelVisible
        {
            get => _isDiscountLabelVisible;
            set
            {
                SetValue(ref _isDiscountLabelVisible, value);
            }
        }
        #endregion
        #region Command
        /// <summary>
        /// Each of these commands is created on first read and cached in its field, so later reads
        /// return the same instance.
        /// </summary>
        public IReactiveCommand AddToCardCommand => _addToCardCommand ?? (_addToCardCommand = ReactiveCommand.Create(AddToCard));

        public IReactiveCommand IncrementAmountCommand => _incrementAmountCommand ?? (_incrementAmountCommand = ReactiveCommand.Create(IncrementAmount));
        public IReactiveCommand DecrementAmountCommand => _decrementAmountCommand ?? (_decrementAmountCommand = ReactiveCommand.Create(DecrementAmount));

        public ReactiveCommand<Unit, Unit> AddItemToFavoritesCommand { get; }
        public ReactiveCommand<Unit, Unit> SelectProductCommand { get; }
        public ReactiveCommand<Unit, Unit> CheckInFavoritesCommand { get; }
        #endregion

        #region Command Actions
        private void AddItemToFavorites()
        {
            // After the insert, the icon switches to the same selected-heart name that
            // CheckInFavorites sets when the product is found in favorites.
            FavoritesProduct product = (FavoritesProduct)this;
            dataService.Insert(product);
            FavoritesImageName = "heart_selected16px";
        }

        private void DecrementAmount()
        {
            // Unlike adding and incrementing, decrementing has no stock check. Any exception from
            // the count refresh below is ignored, so the change to the cart still stands.
            dataService.DecrementAmountCardItem(this);
            try
            {
                ProductListViewModel.Instance?.GetItemsCountInCart();
                MainPageViewModel.Instance.GetItemsCountInCart();
            }
            catch (Exception)
            {
            }
        }

        private void IncrementAmount()
        {
            // Items with a stock amount of zero or less cannot be increased, and the same rule
            // applies when adding.
            if (mat_whousetotal_amount <= 0)
            {
                return;
            }
            dataService.IncrementAmountCardItem(this);
        }

        private void AddToCard()
        {
            if (mat_whousetotal_amount <= 0)
            {
                return;
            }
            dataService.AddItemToCard(this);
            // AddButtonImageName switches the add button's icon once the item is in the cart.
            AddButtonImageName = "buttonokgreen48px";
            try
            {
                ProductListViewModel.Instance?.GetItemsCountInCart();
                MainPageViewModel.Instance.GetItemsCountInCart();
            }
            catch (Exception)
            {
            }
        }
        #endregion
        public SpeCodes1 GetSpeCode1() => new SpeCodes1
        {
            spe_code1 = spe_code1
        };
        /// <summary>
        /// navigationService is not set by the constructor, so whoever creates the item must assign
        /// it before this runs. Navigation is fire-and-forget, and the command completes at once.
        /// </summary>
        private IObservable<Unit> SelectProduct()
        {
            Observable.FromAsync(async (d) =>
            {
                NavigationParameters parameters = new NavigationParameters
                {
                    { "product", this }
                };
                await navigationService.NavigateAsync("ProductDetailPage", parameters);
            }).Subscribe();
            return Observable.Return(Unit.Default);
        }

        private IObservable<Unit> CheckInFavorites()
        {
            // This only marks a product as a favorite. A product that is not found leaves the
            // current icon as it is.
            if (dataService.FindInFavorites(this.material_id) != null)
            {
                this.FavoritesImageName = "heart_selected16px";
            }
            return Observable.Return(Unit.Default);
        }

        /// <summary>
        /// Builds a new item by copying the Product fields from a favorites line. The constructor
        /// subscriptions react as material_id, spe_code10 and spe_code3 are assigned, so the
        /// favorites check and the discount timer start during the copy. navigationService is not
        /// copied.
        /// </summary>
        public static explicit operator ProductItemViewModel(FavoritesLineViewModel item)
        {
            ProductItemViewModel pr = new ProductItemViewModel();
            pr.a_status_id = item.a_status_id;
            pr.a_status_name = item.a_status_name;
            pr.bar_barcode = item.bar_barcode;
            pr.firm_id = item.firm_id;
            pr.group_code = item.group_code;
            pr.mainimagepath = item.mainimagepath;
            pr.material_code = item.material_code;
            pr.material_id = item.material_id;
            pr.material_name = item.material_name;
            pr.mat_purch_price = item.mat_purch_price;
            pr.mat_sale_price = item.mat_sale_price;
            pr.mat_whousetotal_amount = item.mat_whousetotal_amount;
            pr.mat_whousetotal_id = item.mat_whousetotal_id;
            pr.m_cat_id = item.m_cat_id;
            pr.m_cat_name = item.m_cat_name;
            pr.p_id = item.p_id;
            pr.security_code = item.security_code;
            pr.spe_code = item.spe_code;
            pr.spe_code1 = item.spe_code1;
            pr.spe_code10 = item.spe_code10;
            pr.spe_code2 = item.spe_code2;
            pr.spe_code3 = item.spe_code3;
            pr.spe_code4 = item.spe_code4;
            pr.spe_code5 = item.spe_code5;
            pr.spe_code6 = item.spe_code6;
            pr.spe_code7 = item.spe_code7;
            pr.spe_code8 = item.spe_code8;
            pr.spe_code9 = item.spe_code9;
            pr.storeid = item.storeid;
            pr.unit_code = item.unit_code;
            pr.unit_det_code = item.unit_det_code;
            pr.unit_det_id = item.unit_det_id;
            pr.unit_det_name = item.unit_det_name;
            pr.unit_id = item.unit_id;
            pr.wh_id = item.wh_id;
            return pr;
        }
    }
}
