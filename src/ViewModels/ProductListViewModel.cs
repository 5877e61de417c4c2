/*
 * Loads a paged product list from a REST endpoint, sending each query as a generated SQL command
 * inside PostParams. TempProducts holds every loaded product and ProductList holds what is shown,
 * which is a filtered copy or the same collection. Each fresh load resets paging, and LoadMore
 * then appends further pages. Reactive pipelines wire it together: a Filter change re-runs the
 * search, a category group code loads subcategories, and a non-empty subcategory code reloads
 * products. OnNavigatedTo picks the mode from the navigation parameter key, and failures in the
 * load commands reset IsBusy.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using MobileEltaRaSale.Data;
using MobileEltaRaSale.Helpers;
using MobileEltaRaSale.Models;
using MobileEltaRaSale.RestAPI;
using Prism.Navigation;
using Refit;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Xamarin.Forms.Internals;

namespace MobileEltaRaSale.ViewModels
{
    public class ProductListViewModel : ViewModelBase
    {
        private readonly INavigationService navigationService;
        #region private fields
        /// <summary>
        /// Set from the "category" navigation parameter; its group_code feeds the category,
        /// subcategory and mini-category queries.
        /// </summary>
        private CategoryListViewModel _selectedCategory;      
        private ObservableCollection<ProductItemViewModel> _productList;
        private IReactiveCommand _goToCardListCommand;
        private IReactiveCommand _goBackCommand;
        /// <summary>
        /// Set to 1 by every fresh load and to -1 once LoadMore receives an empty page.
        /// </summary>
        private int _itemThreshHold;
        /// <summary>
        /// Page number passed to the SQL generator on the next request; fresh loads send 0 and then
        /// leave it at 1.
        /// </summary>
        private int _pageIndex;
        private int _numberOfRows;
        private string _spe_code;
        private ProductListType productListType;
        /// <summary>
        /// Unfiltered set of everything loaded so far; SearchByFilter always filters from here.
        /// </summary>
        private ObservableCollection<ProductItemViewModel> tempProducts;
        private string _filter;
        private string _captionText;
        private ObservableCollection<SubCategory> _subCategory;
        private SubCategory _SelectedSubCategory;
        private SubCategory _SelectedMiniCategory;
        private decimal _itemsInCart;
        /// <summary>
        /// Tracks only LoadProductsByCategory executing, not the other load commands.
        /// </summary>
        private ObservableAsPropertyHelper<bool> isLoading;
        /// <summary>
        /// Most recently constructed instance, exposed through the static Instance property.
        /// </summary>
        private static ProductListViewModel instance;
        #endregion

        #region Properties
        public int ItemThreshHold
        {
            get => _itemThreshHold;
            set => this.RaiseAndSetIfChanged(ref _itemThreshHold, value);
        }
        public int PageIndex
        {
            get => _pageIndex;
            set => this.RaiseAndSetIfChanged(ref _pageIndex, value);
        }
        public int NumberOfRows
        {
            get => _numberOfRows;
            set => this.RaiseAndSetIfChanged(ref _numberOfRows, value);
        }
        public string CurrentSpeCode
        {
            get => _spe_code;
            set => this.RaiseAndSetIfChanged(ref _spe_code, value);
        }
        public ProductListType ProductGetListType
        {
            get => productListType;
            set => this.RaiseAndSetIfChanged(ref productListType, value);
        }
        public ObservableCollection<ProductItemViewModel> TempProducts
        {
            get => tempProducts;
            set => this.RaiseAndSetIfChanged(ref tempProducts, value);
        }
        public string Filter
        {
            get => _filter;
            set => this.RaiseAndSetIfChanged(ref _filter, value);
        }

        public ObservableCollection<ProductItemViewModel> ProductList
        {
            get => _productList;
            set => this.RaiseAndSetIfChanged(ref _productList, value);
        }
        public CategoryListViewModel SelectedCategory
        {
            get => _selectedCategory;
            set => this.RaiseAndSetIfChanged(ref _selectedCategory, value);
        }
        public string CaptionText
        {
            get => _captionText;
            set => this.RaiseAndSetIfChanged(ref _captionText, value);
        }
        public ObservableCollection<SubCategory> SubCategoryList
        {
            get => _subCategory;
            set => this.RaiseAndSetIfChanged(ref _subCategory, value);
        }
        public SubCategory SelectedSubCategory
        {
            get => _SelectedSubCategory;
            set => this.RaiseAndSetIfChanged(ref _SelectedSubCategory, value);
        }
        public SubCategory SelectedMiniCategory
        {
            get => _SelectedMiniCategory;
            set => this.RaiseAndSetIfChanged(ref _SelectedMiniCategory, value);
        }
        public decimal ItemsInCart
        {
            get => _itemsInCart;
            set => this.RaiseAndSetIfChanged(ref _itemsInCart, value);
        }
        /// <summary>
        /// False until the helper is created in the constructor.
        /// </summary>
        public bool IsLoading => isLoading?.Value ?? false;
        private bool _isSubCategoryVisible;
        public bool IsSubcategoryVisible
        {
            get => _isSubCategoryVisible;
            set => this.RaiseAndSetIfChanged(ref _isSubCategoryVisible, value);
        }
        #endregion

        #region Commands
        public ReactiveCommand<Unit, Unit> SearchByFilterCommand { get; }
        public ReactiveCommand<Unit, Unit> RefreshCommand { get; }
        public ReactiveCommand<string, Unit> LoadSubCategoryCommand { get; }
        public ReactiveCommand<Unit, Unit> LoadProductBySubcategoryCommand { get; }
        public ReactiveCommand<Unit, Unit> GoToCardCommand { get; }
        public ReactiveCommand<Unit, Unit> LoadProductsByCategory { get; }
        public ReactiveCommand<Unit, Unit> LoadMoreCommand { get; }
        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public IReactiveCommand GoBackCommand => _goBackCommand ?? (_goBackCommand = ReactiveCommand.Create(NavigateBack));
        public IReactiveCommand GoToCardListCommand => _goToCardListCommand ?? (_goToCardListCommand = ReactiveCommand.Create(GoToCardList));
        public ReactiveCommand<SubCategory, Unit> OpenPopupPageCommand { get; }
        public ReactiveCommand<SubCategory, Unit> LoadproductsByMiniCategoryCommand { get; }
        #endregion

        #region private methods
        #endregion
        #region Methods
        /// <summary>
        /// Ignores its argument and reads SelectedMiniCategory instead; OnNavigatedTo assigns that
        /// property before executing the command. Requests the first page for the current category,
        /// subcategory and mini-category.
        /// </summary>
        async Task<Unit> LoadproductsByMiniCategory(SubCategory arg)
        {
            IsBusy = true;
            PageIndex = 0;
            ItemThreshHold = 1;
            // Null or empty codes are normalised to "" before being passed to the generator.
            string spe_code = string.IsNullOrEmpty(SelectedSubCategory.spe_code) ? "" : SelectedSubCategory.spe_code;
            string spe_code1 = string.IsNullOrEmpty(SelectedMiniCategory.spe_code) ? "" : SelectedMiniCategory.spe_code;

            var SqlCommand = SqlGenerator.GetProductsByParams(SelectedCategory.group_code, PageIndex, NumberOfRows, spe_code, "", spe_code1);

            var param = new PostParams
            {
                arap_id = 0,
				device_id = 0,
				endDate = DateTime.Today,
				startDate = DateTime.Today,
				salesman_id = 0,
				sqlcommand = SqlCommand
            };

            ProductList = await RestService.For<IProduct>(MGConstants.MainUrl).GetProductsByParams(param).ConfigureAwait(true);
            // Each item gets the navigation service so the item can navigate on its own.
            ProductList.ForEach(d => d.navigationService = navigationService);
            PageIndex++;
            // Both properties now point at one collection, so pages appended by LoadMore show up
            // in the visible list while no filter is active.
            TempProducts = ProductList;
            IsBusy = false;
            return Unit.Default;
        }

        /// <summary>
        /// Passes the tapped subcategory to MiniCategoryListPage under the "minicat" key.
        /// </summary>
        async Task<Unit> OpenPopupPage(SubCategory item)
        {
            var p = new NavigationParameters();
            p.Add("minicat", item);
           await navigationService.NavigateAsync("MiniCategoryListPage",p,true);            
            return Unit.Default;
        }

        async Task<Unit> LoadMore()
        {
            // Fresh loads also set IsBusy, so this returns early while any load is running instead
            // of requesting an overlapping page.
            if (IsBusy)
                return Unit.Default;

            IsBusy = true;
            // Only this code is normalised here; the subcategory code on the else branch is passed
            // as it stands.
            string spe_code1 = string.IsNullOrEmpty(SelectedMiniCategory.spe_code) ? "" : SelectedMiniCategory.spe_code;

            var SqlCommand = "";
            // Specode mode queries by CurrentSpeCode alone, while category mode combines group,
            // subcategory and mini-category codes. For example, after a fresh load PageIndex is 1,
            // so this call passes page 1 with NumberOfRows 20.
            if (ProductGetListType == ProductListType.Specodes)
            {
                SqlCommand = SqlGenerator.GetProductsByParams("", PageIndex, NumberOfRows, "", CurrentSpeCode, "");
            }
            else
            {
                SqlCommand = SqlGenerator.GetProductsByParams(SelectedCategory.group_code, PageIndex, NumberOfRows, SelectedSubCategory.spe_code, "", spe_code1);
            }

            var param = new PostParams
            {
                arap_id = 0,
                device_id = 0,
                endDate = DateTime.Today,
				startDate = DateTime.Today,
				salesman_id = 0,
                sqlcommand = SqlCommand
            };

            var products = await RestService.For<IProduct>(MGConstants.MainUrl).GetProductsByParams(param).ConfigureAwait(true);
            
            // An empty page marks the end of the list, but PageIndex is still advanced below.
            if(products.Count == 0)
                ItemThreshHold =-1;

            products.ForEach(d => d.navigationService = navigationService);
            foreach (var item in products)
            {
                // Items are added one at a time, so the collection raises a change for each one.
                TempProducts.Add(item);            
            }
            PageIndex++;
            // A filtered ProductList is a separate copy, so the filter is reapplied to include
            // matching items from the new page.
            if (!string.IsNullOrEmpty(Filter))
                await SearchByFilter();
            IsBusy = false;
            return Unit.Default;
        }
        /// <summary>
        /// Ignores its Unit argument and opens CardListPage.
        /// </summary>
        private async Task<Unit> GoToCard(Unit arg)
        {
            await navigationService.NavigateAsync("CardListPage").ConfigureAwait(true);
            return Unit.Default;
        }
        #endregion
        #region Constructor
        /// <summary>
        /// The commands must be created before the WhenAnyValue pipelines below, because those
        /// pipelines invoke the commands when they first subscribe.
        /// </summary>
        public ProductListViewModel(INavigationService navigationService) : base(navigationService)
        {
            this.navigationService = navigationService;
            Title = "Products";
            IsSubcategoryVisible = true;
            ItemThreshHold = 1;
            PageIndex = 0;
            NumberOfRows = 20;
            // Makes this view model reachable through Instance.
            instance = this;
            // Empty placeholder selections let code read spe_code before the user has chosen
            // anything.
            SelectedSubCategory = new SubCategory();
            SelectedMiniCategory = new SubCategory();
            LoadMoreCommand = ReactiveCommand.CreateFromTask(LoadMore);
            LoadProductsByCategory = ReactiveCommand.CreateFromTask(GetProductsByCat);
            // Connects IsLoading to the execution state of the category load.
            isLoading = LoadProductsByCategory.IsExecuting.ToProperty(this, x => x.IsLoading);

            SearchByFilterCommand = ReactiveCommand.CreateFromTask(SearchByFilter);
            LoadSubCategoryCommand = ReactiveCommand.CreateFromTask<string>(LoadSubCategory);
            LoadProductBySubcategoryCommand = ReactiveCommand.CreateFromTask(LoadProductBySubcategory);
            LoadproductsByMiniCategoryCommand = ReactiveCommand.CreateFromTask<SubCategory>(LoadproductsByMiniCategory);
            GoToCardCommand = ReactiveCommand.CreateFromTask<Unit>(GoToCard);
            RefreshCommand = ReactiveCommand.CreateFromTask(Refresh);
            TempProducts = new ObservableCollection<ProductItemViewModel>();
            SubCategoryList = new ObservableCollection<SubCategory>();
            // Stores the navigation service in shared constants for use outside this class.
            MGConstants.CurrentNavigation = navigationService;
            OpenPopupPageCommand = ReactiveCommand.CreateFromTask<SubCategory>(OpenPopupPage);
            // Errors from the six load commands put IsBusy back to false, so a failed request
            // cannot leave LoadMore permanently blocked.
            Observable.Merge(LoadMoreCommand.ThrownExceptions, LoadProductsByCategory.ThrownExceptions, RefreshCommand.ThrownExceptions, LoadSubCategoryCommand.ThrownExceptions,
                    LoadProductBySubcategoryCommand.ThrownExceptions, LoadproductsByMiniCategoryCommand.ThrownExceptions)
                .Subscribe(ex => IsBusy = false);
                 // Fires at once with the current Filter value; SearchByFilter returns early while
                 // ProductList is still null.
                 this.WhenAnyValue(d => d.Filter)
                .Select(d => Unit.Default)      
                    .InvokeCommand(SearchByFilterCommand);

            // Each group code value emitted for the selected category is passed as the master_code
            // argument of LoadSubCategory.
            this.WhenAnyValue(f => f.SelectedCategory.group_code)             
                .Select(f => f)
                    .InvokeCommand(LoadSubCategoryCommand);

            // Empty codes are skipped; the synthetic "all" entry has code "all", so selecting it
            // passes "all" through to the generator.
            this.WhenAnyValue(f => f.SelectedSubCategory.spe_code)
                .Where(f => !string.IsNullOrEmpty(f))
                .Select(f => Unit.Default)                
                    .InvokeCommand(LoadProductBySubcategoryCommand);
                       

            GetItemsCountInCart();
        }

        public static ProductListViewModel Instance { get { return instance; } }

        /// <summary>
        /// Reads the cart count from the local database; any exception is swallowed and ItemsInCart
        /// keeps its previous value.
        /// </summary>
        public void GetItemsCountInCart()
        {
            try
            {
                using (var db = new DataAccess())
                {
                    ItemsInCart = db.ItemsCountInCart();
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        /// <summary>
        /// Requests the first page for the category and subcategory, with the mini-category code
        /// left empty.
        /// </summary>
        async Task<Unit> LoadProductBySubcategory()
        {
            IsBusy = true;
            PageIndex = 0;
            ItemThreshHold = 1;
            string spe_code = string.IsNullOrEmpty(SelectedSubCategory.spe_code) ? "" : SelectedSubCategory.spe_code;

            // Uses the group code of the currently selected category, so a category must already
            // be set.
            var SqlCommand = SqlGenerator.GetProductsByParams(SelectedCategory.group_code, PageIndex, NumberOfRows, spe_code, "", "");

            var param = new PostParams
            {
                arap_id = 0,
                device_id = 0,
                endDate = DateTime.Today,
				startDate = DateTime.Today,
				salesman_id = 0,
				sqlcommand = SqlCommand
            };

            ProductList = await RestService.For<IProduct>(MGConstants.MainUrl).GetProductsByParams(param).ConfigureAwait(true);
            ProductList.ForEach(d => d.navigationService = navigationService);
            PageIndex++;
            TempProducts = ProductList;
            IsBusy = false;
            return Unit.Default;
        }

        /// <summary>
        /// Builds a UNION query. The first part takes top-level rows (cat_type 1) whose master_code
        /// contains the group code. The second part takes child rows (cat_type 2) whose master_code
        /// is one of those top-level codes.
        /// </summary>
        async Task<Unit> LoadSubCategory(string master_code)
        {
            // Doubles single quotes for the SQL string literal; a null code interpolates as empty
            // text, making the LIKE pattern '%%'.
            var safeCode = master_code?.Replace("'", "''");
             var SqlCommand = $" SELECT cat.*,1 as cat_type FROM tbl_mg_spe_code as cat " +
                $" where master_code like '%{safeCode}%' " +         
                $" union " +
                $" SELECT subcat.*,2 as cat_type FROM tbl_mg_spe_code1 subcat " +
                $" where subcat.master_code in " +
                $" ( SELECT cat.spe_code FROM tbl_mg_spe_code as cat where master_code like '%{safeCode}%' )";
            var subcatapi = RestService.For<ISubCategory>(MGConstants.MainUrl);

            var param = new PostParams
            {
                arap_id = 0,
                device_id = 0,
                endDate = DateTime.Today,
                salesman_id = 0,
                startDate = DateTime.Today,
                sqlcommand = SqlCommand
            };
            var list = await subcatapi.GetSubCategory(param).ConfigureAwait(true);

            var all = new SubCategory
            {
                spe_code = "all",
                spe_code_name = "hemmesi",
                image_name = "",
                spe_code_desc = ""
            };

             // Only top-level rows become list entries; child rows are attached to their parents
             // below.
             SubCategoryList = new ObservableCollection<SubCategory>(list.Where(f=> f.cat_type == 1));
            try
            {
                foreach (var item in SubCategoryList)
                {
                    // Children are matched to a parent by master_code equal to the parent's
                    // spe_code; ToList returns an empty list when nothing matches.
                    var submenus = list.Where(f => f.master_code == item.spe_code && f.cat_type == 2).ToList();
                    if (submenus != null)
                    {
                        item.minicategories = submenus;
                    }
                }
            }
            catch { }
            
            // The synthetic "all" entry always sits at position 0, ahead of the loaded
            // subcategories.
            SubCategoryList.Insert(0, all);
            return Unit.Default;
        }

        async Task<Unit> Refresh()
        {
            if (ProductGetListType == ProductListType.Category)
            {
                // Category mode reloads the first page and waits for it to finish.
                await GetProductsByCat();
            }
            else
            {
                // Specode mode only starts the load, so RefreshCommand completes before the
                // products arrive; any error in that load is handled inside GetProductsBySpecode.
                GetProductsBySpecode(CurrentSpeCode);
            }
            return Unit.Default;
        }

        /// <summary>
        /// Matches case-insensitively by lower-casing both sides. For example, Filter "cola" keeps
        /// an item whose SearchString is "Coca COLA 1L".
        /// </summary>
        async Task<Unit> SearchByFilter()
        {
            if (ProductList == null)
                return Unit.Default;

            if (Filter.Length > 0)
            {
                var list = TempProducts.Where(d =>d.SearchString.ToLower().Contains(Filter.ToLower())).ToList();
                ProductList = new ObservableCollection<ProductItemViewModel>(list);
            }
            else
            {
                // An empty filter restores the shared TempProducts collection itself rather than a
                // copy.
                ProductList = TempProducts;
            }
            return Unit.Default;
        }

        /// <summary>
        /// Requests the first page for the selected category only, with every spec code empty.
        /// </summary>
        async Task<Unit> GetProductsByCat()
        {
            IsBusy = true;
            PageIndex = 0;
            ItemThreshHold = 1;
            // Assumes SelectedCategory is set, which the "category" navigation branch does before
            // executing this command.
            var SqlCommand = SqlGenerator.GetProductsByParams(SelectedCategory.group_code, PageIndex, NumberOfRows,"","","");

            var param = new PostParams
            {
                arap_id = 0,
                device_id = 0,
                endDate = DateTime.Today,
                startDate = DateTime.Today,
                salesman_id = 0,
                sqlcommand = SqlCommand
            };
            ProductList = await RestService.For<IProduct>(MGConstants.MainUrl).GetProductsByParams(param).ConfigureAwait(true);
            ProductList.ForEach(d => d.navigationService = navigationService);
            PageIndex++;
            TempProducts = ProductList;
            IsBusy = false;
            return Unit.Default;
        }

        /// <summary>
        /// Starts the load by subscribing at once and does not wait for it; the returned observable
        /// emits Unit immediately whether or not the load has finished.
        /// </summary>
        IObservable<Unit> GetProductsBySpecode(string spe_code)
        {
            Observable.FromAsync(async _ =>
            {
                IsBusy = true;
                PageIndex = 0;
                ItemThreshHold = 1;
                var SqlCommand = SqlGenerator.GetProductsByParams("", PageIndex, NumberOfRows, "", spe_code, "");

                var param = new PostParams
                {
                    arap_id = 0,
					device_id = 0,
					endDate = DateTime.Today,
					startDate = DateTime.Today,
					salesman_id = 0,
                    sqlcommand = SqlCommand
                };

                ProductList = await RestService.For<IProduct>(MGConstants.MainUrl).GetProductsByParams(param).ConfigureAwait(true);
                ProductList.ForEach(d => d.navigationService = navigationService);
                PageIndex++;
                TempProducts = ProductList;
                IsBusy = false;
            }).Subscribe(_ => { }, ex => IsBusy = false);

            return Observable.Return(Unit.Default);
        }

        /// <summary>
        /// Checks the keys in order and handles only the first one present: "category", then
        /// "specodes", then "menu".
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            if (parameters.ContainsKey("category"))
            {
                SelectedCategory = parameters.GetValue<CategoryListViewModel>("category");
                Title = SelectedCategory.group_code_name;
                CaptionText = SelectedCategory.group_code_name;
                ProductGetListType = ProductListType.Category;
                IsSubcategoryVisible = true;
                // Subscribing starts the command; the empty error handler stops the error from
                // surfacing here, while ThrownExceptions still resets IsBusy.
                LoadProductsByCategory.Execute().Subscribe(_ => { }, ex => { });
            }
            else if (parameters.ContainsKey("specodes"))
            {
                var spe = parameters.GetValue<string>("specodes");
                CurrentSpeCode = spe;
                ProductGetListType = ProductListType.Specodes;
                CaptionText = CurrentSpeCode;
                // Specode mode hides the subcategory strip because those queries ignore category
                // codes.
                IsSubcategoryVisible = false;
                GetProductsBySpecode(spe);
            }
            else if (parameters.ContainsKey("menu"))
            {
                // This branch keeps the SelectedCategory from an earlier "category" navigation and
                // reads its name for the title.
                SelectedMiniCategory = parameters.GetValue<SubCategory>("menu");
                Title = SelectedCategory.group_code_name;
                CaptionText = SelectedCategory.group_code_name;
                ProductGetListType = ProductListType.Category;
                IsSubcategoryVisible = true;
                this.LoadproductsByMiniCategoryCommand.Execute(SelectedMiniCategory).Subscribe(_ => { }, ex => { });
            }
        }

        private async void NavigateBack()
        {
            // Async void, so the command returns before navigation completes.
            await navigationService.GoBackAsync();
        }
        private async void GoToCardList()
        {
            await navigationService.NavigateAsync("CardListPage");
        }
    }
}
