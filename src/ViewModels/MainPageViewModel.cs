/*
 * Drives the home page. Two advert sets, four product lists and the categories are each loaded by
 * their own ReactiveCommand, written into a DynamicData SourceList, and bound to a read-only
 * collection on the main thread. Each command's IsExecuting stream feeds a Loading property, and
 * InternetConnected combines these into one flag. SetUrl must set MGConstants.MainUrl before the
 * commands run, because every loader builds its Refit client from it. The constructor also reads
 * the cart count from the local database and offers navigation to a product list and to the card
 * tab.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using Refit;
using System.Collections.ObjectModel;
using MobileEltaRaSale.Services;
using ReactiveUI;
using System.Reactive.Disposables;
using MobileEltaRaSale.Helpers;
using MobileEltaRaSale.RestAPI;
using MobileEltaRaSale.Models;

using Xamarin.Forms.Internals;


using DynamicData;
using DynamicData.Binding;
using MobileEltaRaSale.Data;
using Xamarin.Forms;
using Prism.Navigation;
using Prism.Navigation.TabbedPages;
using System.Threading.Tasks;


namespace MobileEltaRaSale.ViewModels
{
    public class MainPageViewModel : ViewModelBase
    {
        private readonly INavigationService navigationService;



        
        /// <summary>
        /// Each SourceList is the writable side of a pair. Its ReadOnlyObservableCollection is
        /// filled by Bind in the constructor, and that collection is what the view sees.
        /// </summary>
        SourceList<tbl_mg_adv> _advertData = new SourceList<tbl_mg_adv>();
        private ReadOnlyObservableCollection<tbl_mg_adv> _adverts;

        SourceList<tbl_mg_adv> _advertData2 = new SourceList<tbl_mg_adv>();
        private ReadOnlyObservableCollection<tbl_mg_adv> _adverts2;


        SourceList<ProductItemViewModel> _latestProductsData = new SourceList<ProductItemViewModel>();
        private ReadOnlyObservableCollection<ProductItemViewModel> _latestProducts;




        SourceList<ProductItemViewModel> _discountProductData = new SourceList<ProductItemViewModel>();
        private ReadOnlyObservableCollection<ProductItemViewModel> _discountproducts;

        SourceList<ProductItemViewModel> _promoProductData = new SourceList<ProductItemViewModel>();
        private ReadOnlyObservableCollection<ProductItemViewModel> _promoproducts;

        SourceList<ProductItemViewModel> _shopData = new SourceList<ProductItemViewModel>();
        private ReadOnlyObservableCollection<ProductItemViewModel> _shopproducts;


        SourceList<CategoryListViewModel> _categoryData = new SourceList<CategoryListViewModel>();
        private ReadOnlyObservableCollection<CategoryListViewModel> _categoryList;

        

        /// <summary>
        /// Changed only by GetItemsCountInCart; none of the load commands refresh it.
        /// </summary>
        private decimal _itemsInCart;

        private string promoProductTitle;

        private string shopProductTitle;

        private string latestProductTitle;

        private string discountProductTitle;

        /// <summary>
        /// Holds a stream, not a bool. The setter raises a change only when the stream instance
        /// itself is replaced, so a consumer must subscribe to the stream to follow the loading
        /// state.
        /// </summary>
        private IObservable<bool> internetConnected;

        /// <summary>
        /// ToProperty creates each helper in the constructor. Before that, the Loading getters
        /// below fall back to false through their null checks.
        /// </summary>
        ObservableAsPropertyHelper<bool> loadingAdverts;
        ObservableAsPropertyHelper<bool> loadingLatestproducts;
        ObservableAsPropertyHelper<bool> loadingDiscountProducts;
        ObservableAsPropertyHelper<bool> loadingPromoProducts;
        ObservableAsPropertyHelper<bool> loadingShops;
        ObservableAsPropertyHelper<bool> loadingCategories;






        public ReadOnlyObservableCollection<tbl_mg_adv> Adverts => _adverts;
        public ReadOnlyObservableCollection<tbl_mg_adv> Adverts2 => _adverts2;



        public ReadOnlyObservableCollection<ProductItemViewModel> LatestProducts => _latestProducts;
        public ReadOnlyObservableCollection<ProductItemViewModel> DiscountProducts => _discountproducts;

        public ReadOnlyObservableCollection<ProductItemViewModel> PromoProducts => _promoproducts;

        public ReadOnlyObservableCollection<ProductItemViewModel> ShopProducts => _shopproducts;

        public ReadOnlyObservableCollection<CategoryListViewModel> CategoryList => _categoryList;
        public decimal ItemsInCart
        {
            get => _itemsInCart;
            set => this.RaiseAndSetIfChanged(ref _itemsInCart, value);
        }

        public string PromoProductTitle
        {
            get => promoProductTitle;
            set => this.RaiseAndSetIfChanged(ref promoProductTitle, value);
        }
        public string ShopProductTitle
        {
            get => shopProductTitle;
            set => this.RaiseAndSetIfChanged(ref shopProductTitle, value);
        }
        public string LatestProductTitle
        {
            get => latestProductTitle;
            set => this.RaiseAndSetIfChanged(ref latestProductTitle, value);
        }

        public string DiscountProductTitle
        {
            get => discountProductTitle;
            set => this.RaiseAndSetIfChanged(ref discountProductTitle, value);
        }
        public IObservable<bool> InternetConnected
        {
            get => internetConnected;
            set => this.RaiseAndSetIfChanged(ref internetConnected, value);
        }

        public ReactiveCommand<string, Unit> LatestProductListCommand { get; }

       

        /// <summary>
        /// The constructor's Subscribe handlers copy the outputs of these commands into the
        /// matching SourceLists. LoadAdv2Command instead writes its own SourceList and returns
        /// Unit.
        /// </summary>
        public ReactiveCommand<Unit, System.Collections.Generic.IEnumerable<tbl_mg_adv>> LoadAdvertsCommand { get; }

        public ReactiveCommand<Unit, ObservableCollection<ProductItemViewModel>> LoadLatestProductsCommand { get; }
        public ReactiveCommand<Unit, ObservableCollection<ProductItemViewModel>> LoadDiscountProductsCommand { get; }
        public ReactiveCommand<Unit, ObservableCollection<ProductItemViewModel>> LoadPromoProductsCommand { get; }
        public ReactiveCommand<Unit, ObservableCollection<ProductItemViewModel>> LoadShopsCommand { get; }
        public ReactiveCommand<Unit, ObservableCollection<CategoryListViewModel>> LoadCategoryCommand { get; }
        public ReactiveCommand<Unit, Unit> LoadAdv2Command { get; }

        IReactiveCommand _goToCardCommand;
        /// <summary>
        /// The command is created on first read of the property. GoToCard is async void, so the
        /// command finishes before the tab switch completes.
        /// </summary>
        public IReactiveCommand GoToCardCommand => _goToCardCommand ??= ReactiveCommand.Create(GoToCard);

        /// <summary>
        /// Static reference to the last constructed page model, read through Instance. It is null
        /// before any construction.
        /// </summary>
        private static MainPageViewModel instance;

        /// <summary>
        /// Fills the second advert list from inside the task: it clears the list, then adds the
        /// adverts whose adv_type_id is 2. Because of ConfigureAwait(false), the SourceList may be
        /// edited off the UI thread. The ObserveOn in the constructor moves those changes to the
        /// main thread before they are bound.
        /// </summary>
        private async Task<Unit> LoadAdv2()
        {

            var api = RestService.For<IAdverts>(MGConstants.MainUrl);



            var postModel = new PostParams
            {
                sqlcommand = "select * from tbl_mg_adv where adv_type_id in (2)",
            };
            


            var adverts = await api.GetAdvertsByParams(postModel).ConfigureAwait(false);

            _advertData2.Clear();


            _advertData2.AddRange(adverts);


            return Unit.Default;
        }
        /// <summary>
        /// Each flag is true while its command runs. For example, while LoadShops awaits the API,
        /// LoadingShops is true and InternetConnected yields false.
        /// </summary>
        public bool LoadingAdverts => loadingAdverts?.Value ?? false;

        public bool LoadingLatestProducts => loadingLatestproducts?.Value ?? false;

        public bool LoadingDiscountProducts => loadingDiscountProducts?.Value ?? false;

        public bool LoadingPromoProducts => loadingPromoProducts?.Value ?? false;

        public bool LoadingShops => loadingShops?.Value ?? false;

        public bool LoadingCategories => loadingCategories?.Value ?? false;



        public static MainPageViewModel Instance
        {
            get { return instance; }
        }




        private async Task<ObservableCollection<CategoryListViewModel>> LoadCategories()
        {
            //kategoriy çekiyoruz.

            try
            {
                var api = RestService.For<ICategory>(MGConstants.MainUrl);

                var postModel = new PostParams
                {
                    sqlcommand = "select * from tbl_mg_web_mat_main_groups order by group_type_id",
                };

                // ConfigureAwait(false) lets the rest of this method, including the
                // navigationService assignments, run on a pool thread. The SourceList pipeline
                // later moves the changes to the main thread.
                var catListData = await api.GetCategoryByParams(postModel).ConfigureAwait(false);


                // Each category gets the navigation service so it can navigate on its own when it
                // is selected.
                catListData.ForEach(c => c.navigationService = navigationService);
                return catListData;
            }
            catch (Exception)
            {
                // On any failure the task still completes normally with an empty collection. The
                // command's Subscribe handler then clears the categories, and nothing reaches
                // ThrownExceptions from this loader.
                return new ObservableCollection<CategoryListViewModel>();
            }

        }

        private async Task<ObservableCollection<ProductItemViewModel>> LoadShops()
        {
            var api = RestService.For<IProduct>(MGConstants.MainUrl);



            // A LIKE pattern with no wildcard matches only the exact code, subject to the server's
            // collation. The query selects the Shop rows whose a_status_id is 1.
            var postModel = new PostParams
            {
                sqlcommand = "select * from v_mg_products where spe_code like '" + "Shop" + "' and a_status_id=1",
            };


            // Exceptions from this call are not caught here. They end the command with an error
            // that surfaces on ThrownExceptions, which the constructor subscribes to.
            var listdata = await api.GetProductsByParams(postModel).ConfigureAwait(false);


            return listdata;
        }


        private async Task<ObservableCollection<ProductItemViewModel>> LoadPromoProducts()
        {
            var api = RestService.For<IProduct>(MGConstants.MainUrl);



            var postModel = new PostParams
            {
                sqlcommand = "select * from v_mg_products where spe_code like '" + "Promo" + "' and a_status_id=1",
            };


            var listdata = await api.GetProductsByParams(postModel).ConfigureAwait(false);


            // Each product gets the navigation service so it can navigate from its own card.
            listdata.ForEach(p => p.navigationService = navigationService);

            return listdata;
        }

        private async Task<ObservableCollection<ProductItemViewModel>> LoadDiscountProducts()
        {
            var api = RestService.For<IProduct>(MGConstants.MainUrl);



            var postModel = new PostParams
            {
                sqlcommand = "select * from v_mg_products where spe_code like '" + "Discount" + "' and a_status_id=1",
            };


            var listdata = await api.GetProductsByParams(postModel).ConfigureAwait(false);


            listdata.ForEach(p => p.navigationService = navigationService);



            return listdata;
        }

        private async Task<ObservableCollection<ProductItemViewModel>> LoadLatestProducts()
        {

            var api = RestService.For<IProduct>(MGConstants.MainUrl);



            var postModel = new PostParams
            {
                sqlcommand = "select * from v_mg_products where spe_code like '" + "New" + "' and a_status_id=1 ",
            };


            var listdata = await api.GetProductsByParams(postModel).ConfigureAwait(false);


            listdata.ForEach(p => p.navigationService = navigationService);

            return listdata;
        }



        /// <summary>
        /// Loads the main advert set, adv_type_id 0 and 1. Unlike LoadAdv2, it returns the list,
        /// and the command's Subscribe handler replaces _advertData with it.
        /// </summary>
        private async Task<System.Collections.Generic.IEnumerable<tbl_mg_adv>> LoadAdverts()
        {

            var api = RestService.For<IAdverts>(MGConstants.MainUrl);



            var postModel = new PostParams
            {
               sqlcommand = "select * from tbl_mg_adv where adv_type_id in (0,1)",
            };
            


            var adverts = await api.GetAdvertsByParams(postModel).ConfigureAwait(false);

             

            return adverts;
        }


        public MainPageViewModel(INavigationService navigationService)
        : base(navigationService)
        {
            this.navigationService = navigationService;

            instance = this;
            



            LoadAdv2Command = ReactiveCommand.CreateFromTask(LoadAdv2);


            // The empty Subscribe is what activates the pipeline. Without it, Bind would never
            // fill _adverts2, and Adverts2 would stay null.
            _advertData2.Connect()
               .ObserveOn(RxApp.MainThreadScheduler)
               .Bind(out _adverts2)
               .Subscribe();
            





            this.WhenAnyObservable(x => x.LoadAdv2Command.IsExecuting).ToProperty(this, x => x.LoadingAdverts, out loadingAdverts);

            

            LoadAdvertsCommand = ReactiveCommand.CreateFromTask(LoadAdverts);
            // Clear followed by AddRange replaces the list on each successful run. The two calls
            // reach the bound collection as two separate change sets.
            LoadAdvertsCommand.Subscribe(list => { _advertData.Clear(); _advertData.AddRange(list); });


            _advertData.Connect()
               .ObserveOn(RxApp.MainThreadScheduler)
               .Bind(out _adverts)
               .Subscribe();
            




            this.WhenAnyObservable(x => x.LoadAdvertsCommand.IsExecuting).ToProperty(this, x => x.LoadingAdverts, out loadingAdverts);

            LoadLatestProductsCommand = ReactiveCommand.CreateFromTask(LoadLatestProducts);
            LoadLatestProductsCommand.Subscribe(list => { _latestProductsData.Clear(); _latestProductsData.AddRange(list); });


            _latestProductsData.Connect()
               .ObserveOn(RxApp.MainThreadScheduler)
               .Bind(out _latestProducts)
               .Subscribe();


            // ToProperty turns the command's running state into LoadingLatestProducts and raises
            // the property change that WhenAnyValue below listens to.
            this.WhenAnyObservable(x => x.LoadLatestProductsCommand.IsExecuting).ToProperty(this, x => x.LoadingLatestProducts, out loadingLatestproducts);




            LoadDiscountProductsCommand = ReactiveCommand.CreateFromTask(LoadDiscountProducts);
            LoadDiscountProductsCommand.Subscribe(list => { _discountProductData.Clear(); _discountProductData.AddRange(list); });


            _discountProductData.Connect()
               .ObserveOn(RxApp.MainThreadScheduler)
               .Bind(out _discountproducts)
               .Subscribe();


            this.WhenAnyObservable(x => x.LoadDiscountProductsCommand.IsExecuting).ToProperty(this, x => x.LoadingDiscountProducts, out loadingDiscountProducts);

            LoadPromoProductsCommand = ReactiveCommand.CreateFromTask(LoadPromoProducts);
            LoadPromoProductsCommand.Subscribe(list => { _promoProductData.Clear(); _promoProductData.AddRange(list); });


            _promoProductData.Connect()
             .ObserveOn(RxApp.MainThreadScheduler)
             .Bind(out _promoproducts)
             .Subscribe();


            this.WhenAnyObservable(x => x.LoadPromoProductsCommand.IsExecuting).ToProperty(this, x => x.LoadingPromoProducts, out loadingPromoProducts);


            LoadShopsCommand = ReactiveCommand.CreateFromTask(LoadShops);
            LoadShopsCommand.Subscribe(list => { _shopData.Clear(); _shopData.AddRange(list); });

            _shopData.Connect()
              .ObserveOn(RxApp.MainThreadScheduler)
              .Bind(out _shopproducts)
              .Subscribe();


            this.WhenAnyObservable(x => x.LoadShopsCommand.IsExecuting).ToProperty(this, x => x.LoadingShops, out loadingShops);



            LoadCategoryCommand = ReactiveCommand.CreateFromTask(LoadCategories);
            LoadCategoryCommand.Subscribe(list => { _categoryData.Clear(); _categoryData.AddRange(list); });


            _categoryData.Connect()
              .ObserveOn(RxApp.MainThreadScheduler)
              .Bind(out _categoryList)
              .Subscribe();


            this.WhenAnyObservable(x => x.LoadCategoryCommand.IsExecuting).ToProperty(this, x => x.LoadingCategories, out loadingCategories);




            // Executing the command with a spe_code starts navigation to ProductListPage. The
            // command's observable completes immediately rather than waiting for the page.
            LatestProductListCommand = ReactiveCommand.CreateFromObservable((string _specode) => LatestProductList(_specode));


            SetUrl();





            // Computed only from the six loading flags. For example, with LoadingShops true and
            // the other flags false the value is false; once all six commands have finished it
            // becomes true.
            InternetConnected = this.WhenAnyValue(x => x.LoadingLatestProducts, x => x.LoadingPromoProducts, x => x.LoadingDiscountProducts, x => x.LoadingAdverts, x => x.LoadingCategories,x => x.LoadingShops,

                (isLoadingLatestProducts, isLoadingPromoProducts, isLoadingDiscountProducts, isLoadingAdverts,isLoadingCategories,isLoadingShops) =>

                    !isLoadingLatestProducts && !isLoadingPromoProducts && !isLoadingDiscountProducts
                    && !isLoadingAdverts && !isLoadingCategories && !isLoadingShops);

             




            // IsBusy brackets the Execute calls, which only start the loads. It is back to false
            // before any of those loads has completed.
            IsBusy = true;

            // These titles are fixed display strings for the four product sections.
            PromoProductTitle = "Promosyonlar";
            ShopProductTitle= "Ürünlerimiz";
            LatestProductTitle = "En Yeni Ürünler";
            DiscountProductTitle = "Kupon Ürünler";



           


            // Subscribing to ThrownExceptions keeps ReactiveUI from sending load errors to its
            // default exception handler, which would rethrow them. Here the errors are discarded.
            Observable.Merge(LoadAdvertsCommand.ThrownExceptions, LoadLatestProductsCommand.ThrownExceptions, LoadDiscountProductsCommand.ThrownExceptions,
                    LoadPromoProductsCommand.ThrownExceptions, LoadCategoryCommand.ThrownExceptions, LoadAdv2Command.ThrownExceptions, LoadShopsCommand.ThrownExceptions)
                .Subscribe(ex => { });

            // Execute returns a cold observable, so each Subscribe is what starts a load. The
            // error callbacks stop a failure from being raised out of this subscription.
            LoadAdvertsCommand.Execute().Subscribe(_ => { }, ex => { });
            LoadLatestProductsCommand.Execute().Subscribe(_ => { }, ex => { });
            LoadDiscountProductsCommand.Execute().Subscribe(_ => { }, ex => { });
            LoadPromoProductsCommand.Execute().Subscribe(_ => { }, ex => { });
            LoadCategoryCommand.Execute().Subscribe(_ => { }, ex => { });
            LoadAdv2Command.Execute().Subscribe(_ => { }, ex => { });
            LoadShopsCommand.Execute().Subscribe(_ => { }, ex => { });



             
            IsBusy = false;

            // Reads the cart count synchronously from the local database at the end of
            // construction.
            GetItemsCountInCart();
        }

        private IObservable<Unit> LatestProductList(string _specode)
        {

            // FromAsync plus Subscribe starts the navigation and does not wait for it. The method
            // then returns a single Unit at once.
            Observable.FromAsync(async calToken =>
            {
                
                var param = new NavigationParameters();
                // ProductListPage receives the spe_code under the key "specodes".
                param.Add("specodes", _specode);

                await navigationService.NavigateAsync("ProductListPage", param);

            }).Subscribe();

            return Observable.Return(Unit.Default);
        }

        public void GetItemsCountInCart()
        {
            try
            {
                // The using block disposes the database object even when the count throws. In that
                // case ItemsInCart keeps its previous value.
                using (DataAccess db = new DataAccess())
                {
                    ItemsInCart = db.ItemsCountInCart();
                }
            }
            catch (Exception)
            {
            }

        }

        private async void GoToCard()
        {
            await navigationService.SelectTabAsync("CardListPage");
        }

        /// <summary>
        /// Sets the static MainUrl that every Refit client here and in MainCategoryListViewModel is
        /// built from. It reads the "URLAPI" entry from the application resources, and the
        /// constructor calls it before executing any load command.
        /// </summary>
        public void SetUrl()
        {
            MGConstants.MainUrl = Application.Current.Resources["URLAPI"].ToString();
        }
    }
}
