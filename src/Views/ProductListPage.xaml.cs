/*
 * Turns taps on the sub-category list into view model updates, opening a popup when the tapped
 * entry has its own sub-categories. The tap handler is attached only while the page is active.
 */
using ReactiveUI;
using ReactiveUI.XamForms;
using MobileEltaRaSale.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive;
using System;

namespace MobileEltaRaSale.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductListPage : ReactiveContentPage<ProductListViewModel>
    {
        public ProductListPage()
        {
            InitializeComponent();

            // Everything added to d is disposed on deactivation, which detaches the ItemTapped
            // handler.
            this.WhenActivated(d => {
                BindEvents(d);
            });

        }

        private void BindEvents(CompositeDisposable d)
        {
            Observable.FromEventPattern<Syncfusion.ListView.XForms.ItemTappedEventHandler, Syncfusion.ListView.XForms.ItemTappedEventArgs>(
                    h => lstvSpecode1.ItemTapped += h,
                    h => lstvSpecode1.ItemTapped -= h)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(g => {
                // The cast throws if the tapped item is not a SubCategory.
                var item = (Models.SubCategory)g.EventArgs.ItemData;

                ViewModel.SelectedSubCategory = item;
                // Execute only builds an observable, so the command runs once the trailing
                // Subscribe is called.
                if (ViewModel.SelectedSubCategory.IsSubcategoryExists)
                    ViewModel.OpenPopupPageCommand.Execute(item).Subscribe();
            }).DisposeWith(d);
        }
    }
}
