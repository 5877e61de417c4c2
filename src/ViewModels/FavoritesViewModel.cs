/*
 * Keeps the favourites list in step with the locally stored FavoritesProduct records and shows it
 * to the view. LoadFavorites clears a DynamicData SourceList, refills it from DataServices and
 * gives each line the navigation service. The constructor's pipeline sorts the lines by
 * material_id and binds them into Items on the main thread. Loading runs once at construction and
 * again on every navigation to the page. The DeleteCardItem delegate and the static instance let
 * other code remove single lines.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using Refit;
using System.Collections.ObjectModel;
using MobileEltaRaSale.Services;
using ReactiveUI;
using System.Reactive.Disposables;
using System.Net.Http;
using MobileEltaRaSale.Helpers;
using MobileEltaRaSale.Models;
using Xamarin.Forms.Internals;
using MobileEltaRaSale.Data;
using Prism.Navigation;
using DynamicData;
using DynamicData.Binding;

namespace MobileEltaRaSale.ViewModels
{
    public class FavoritesViewModel : ViewModelBase
    {
        private readonly DataServices dataServices;
        public delegate void ItemFromCard(FavoritesLineViewModel item);
        /// <summary>
        /// Set to DeleteItemFromCard in the constructor, so holders of the delegate can remove a
        /// line from the bound list without a reference to the SourceList.
        /// </summary>
        public ItemFromCard DeleteCardItem;
        private ReactiveCommand<Unit, Unit> refreshItemsCommand;       

        public ReactiveCommand<Unit, Unit> RefreshItemsCommand => refreshItemsCommand ??= ReactiveCommand.Create(LoadFavorites);

        
        private ReadOnlyObservableCollection<FavoritesLineViewModel> _items;


        public ReadOnlyObservableCollection<FavoritesLineViewModel> Items
        {
            get => _items;
            set => this.RaiseAndSetIfChanged(ref _items, value);
        }



        private readonly INavigationService navigationService;

        /// <summary>
        /// Holds the most recently constructed instance. GetInstance returns null until a
        /// constructor has run.
        /// </summary>
        private static FavoritesViewModel instance;

        SourceList<FavoritesLineViewModel> favoriteProducts = new SourceList<FavoritesLineViewModel>();

        public FavoritesViewModel(INavigationService navigationService) : base(navigationService)
        {

            this.navigationService = navigationService;

            instance = this;

            dataServices = new DataServices();


            DeleteCardItem = DeleteItemFromCard;


            // Bind assigns _items through its out parameter, so Items is non-null from here on.
            // The sort keeps ascending material_id order whatever order the store returns.
            favoriteProducts.Connect()
               .ObserveOn(RxApp.MainThreadScheduler)
               .Sort(SortExpressionComparer<FavoritesLineViewModel>.Ascending(vm => vm.material_id))
               .Bind(out _items)
               .Subscribe(cs =>
               {
                   this.RaisePropertyChanged(nameof(Items));
               });




            LoadFavorites();
        }
        public static FavoritesViewModel GetInstance()
        {

            return instance;

        }
        private void LoadFavorites()
        {
            IsBusy = true;
            try
            {
                // Clearing first makes a reload replace the lines rather than duplicate them. If
                // the store call throws, the list is left empty, the error is dropped, and IsBusy
                // is still reset below.
                favoriteProducts.Clear();

                var _favproducts = dataServices.GetItems<FavoritesProduct>();

                foreach (var favo in _favproducts)
                {
                    favoriteProducts.Add(FavoritesLineViewModel.ConvertTo(favo));

                }
                foreach (var line in favoriteProducts.Items)
                    line.navigationService = navigationService;


            }
            catch (Exception)
            {
            }

            IsBusy = false;

        }



        private void DeleteItemFromCard(FavoritesLineViewModel item)
        {
            favoriteProducts.Remove(item);
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            LoadFavorites();

        }



    }
}
