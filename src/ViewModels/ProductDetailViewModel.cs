/*
 * Backs the product detail page. OnNavigatedTo stores the Product passed under "product".
 * LoadImageListCommand queries that product's images by material_id through a Refit IProductImage
 * client and gives each image the navigation service; its results are appended to a SourceList
 * that is bound to ProductImageList on the main thread. AddToCardCommand puts the product in the
 * cart through DataServices and then clears ButtonEnabled, which is also the command's canExecute.
 * LoadingImages and AddingToCard follow the two commands' IsExecuting.
 */
using DynamicData;
using MobileEltaRaSale.Helpers;
using MobileEltaRaSale.Models;
using MobileEltaRaSale.RestAPI;
using MobileEltaRaSale.Services;
using MobileEltaRaSale.Views;
using Prism.Navigation;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Refit;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace MobileEltaRaSale.ViewModels
{
    public class ProductDetailViewModel : ViewModelBase
    {
        private readonly DataServices dataServices;
        private readonly INavigationService navigationService;

        private SourceList<tbl_mg_imagelocal> _imageListData;
        private ReadOnlyObservableCollection<tbl_mg_imagelocal> _imageList;
        public ReadOnlyObservableCollection<tbl_mg_imagelocal> ProductImageList => _imageList;

        /// <summary>
        /// These properties get their values from ToPropertyEx in the constructor; the Fody weaver
        /// supplies their backing implementation.
        /// </summary>
        [ObservableAsProperty] public bool LoadingImages { get; }
        [ObservableAsProperty] public bool AddingToCard { get; }
        Product selectedProduct;
        public Product SelectedProduct { get => selectedProduct; set => this.RaiseAndSetIfChanged(ref selectedProduct, value); }


        private string _buttonText;
        public string ButtonText { get => _buttonText; set => this.RaiseAndSetIfChanged(ref _buttonText, value); }

        private Color _buttonColor;
        public Color ButtonColor { get => _buttonColor; set => this.RaiseAndSetIfChanged(ref _buttonColor, value); }

        bool buttonEnabled;
        public bool ButtonEnabled { get => buttonEnabled; set => this.RaiseAndSetIfChanged(ref buttonEnabled, value); }
        public ReactiveCommand<Unit, Unit> GoBackCommand { get; }
        public ReactiveCommand<Unit, ObservableCollection<tbl_mg_imagelocal>> LoadImageListCommand { get; }
        public ReactiveCommand<Unit, Unit> GoToImageZoomPageCommand { get; }
        public ReactiveCommand<Unit, Unit> AddToCardCommand { get; }

        public ProductDetailViewModel(INavigationService navigationService) : base(navigationService)
        {
            this.navigationService = navigationService;
            dataServices = new DataServices();
            _imageListData = new SourceList<tbl_mg_imagelocal>();
            // ObserveOn moves list changes to the UI thread. This matters because LoadImageList
            // resumes with ConfigureAwait(false), so its results can arrive on a background
            // thread.
            _imageListData.Connect()
               .ObserveOn(RxApp.MainThreadScheduler)
               .Bind(out _imageList)
               .Subscribe();

            // Starting button state is enabled, red and showing the first label. AddToCard changes
            // all three once the product has been added to the cart.
            ButtonText = "Sebede at";
            ButtonColor = Color.Red;
            ButtonEnabled = true;

            GoBackCommand = ReactiveCommand.CreateFromObservable(GoBack);
            LoadImageListCommand = ReactiveCommand.CreateFromTask(LoadImageList);
            // Each successful run appends its results without clearing the list, so repeated runs
            // add the same images again.
            LoadImageListCommand.Subscribe(images => _imageListData.AddRange(images));
            LoadImageListCommand.IsExecuting.ToPropertyEx(this, x => x.LoadingImages);
            LoadImageListCommand.ThrownExceptions.Subscribe(ex => { });
            GoToImageZoomPageCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                // Only the first image is passed, as "imageitem". If the list is empty, the value
                // passed is null.
                await navigationService.NavigateAsync("ImageZoomPage", new NavigationParameters { { "imageitem", ProductImageList.FirstOrDefault() } });
            });
            // ButtonEnabled serves as canExecute, so once AddToCard sets it to false the command
            // can no longer run on this view model.
            AddToCardCommand = ReactiveCommand.CreateFromObservable(AddToCard, this.WhenAnyValue(x => x.ButtonEnabled));
            AddToCardCommand.IsExecuting.ToPropertyEx(this, x => x.AddingToCard);
        }

        private IObservable<Unit> AddToCard()
        {
            // A product with a stock amount of zero or less is not added, and the button keeps its
            // state. The command still completes normally.
            if (SelectedProduct.mat_whousetotal_amount <= 0)
            {
                return Observable.Return(Unit.Default);
            }
            dataServices.AddItemToCard(SelectedProduct);
            ButtonText = "Sebetde";
            ButtonColor = Color.FromHex("#3e64ff");
            ButtonEnabled = false;

            return Observable.Return(Unit.Default);
        }


        private async Task<ObservableCollection<tbl_mg_imagelocal>> LoadImageList()
        {
            var api = RestService.For<IProductImage>(MGConstants.MainUrl);
            var postParams = new PostParams
            {
                sqlcommand = String.Format(@"select * from tbl_mg_imagelocal where material_id = {0}", SelectedProduct.material_id)
            };
            var res = await api.GetProductImageByParams(postParams).ConfigureAwait(false);
            res.ForEach(x => { x.NavigationService = navigationService; });
            return res;
        }
        private IObservable<Unit> GoBack()
        {
            // Navigation starts fire-and-forget and the returned observable completes at once. As
            // a result, IsExecuting does not span the navigation, and navigation errors do not
            // reach the command's ThrownExceptions.
            Observable.FromAsync(async (d) =>
            {
                await navigationService.GoBackAsync();
            }).Subscribe();
            return Observable.Return(Unit.Default);

        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            if (parameters.ContainsKey("product"))
            {
                SelectedProduct = parameters.GetValue<Product>("product");
            }
        }
    }
}
