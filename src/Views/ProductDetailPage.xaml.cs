/*
 * Binds a product detail page to its view model while the page is active, loading the product's
 * images and driving the add-to-cart button. Each binding is passed to the activation callback so
 * it is disposed when the page deactivates.
 */
using System.Reactive;
using System.Reactive.Linq;
using MobileEltaRaSale.Models;
using MobileEltaRaSale.ViewModels;
using ReactiveUI;
using ReactiveUI.XamForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileEltaRaSale.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductDetailPage : ReactiveContentPage<ProductDetailViewModel>
    {

        public ProductDetailPage()
        {

            InitializeComponent();

            this.WhenActivated(d =>
            {

                // The image list loads only when a product is selected and no images are present
                // yet, so a non-empty list is never reloaded.
                d(this.WhenAnyValue(x => x.ViewModel.SelectedProduct).Where(g => g != null && ViewModel.ProductImageList.Count == 0).Select(k => Unit.Default).InvokeCommand(ViewModel.LoadImageListCommand));
                d(this.OneWayBind(ViewModel, vm => vm.ProductImageList, v => v.imageRotator.ItemsSource));

                d(this.BindCommand(ViewModel, vm => vm.AddToCardCommand, v => v.btAddToCard));
                // The button's text, color and enabled state all follow view-model properties.
                d(this.OneWayBind(ViewModel, vm => vm.ButtonText, v => v.btAddToCard.Text));
                d(this.OneWayBind(ViewModel, vm => vm.ButtonColor, v => v.btAddToCard.BackgroundColor));
                d(this.OneWayBind(ViewModel, vm => vm.ButtonEnabled, v => v.btAddToCard.IsEnabled));
            });
        }
    }
}
