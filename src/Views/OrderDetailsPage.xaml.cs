/*
 * When the page is active, each tap on the cancel button builds a cancel page for the view model's
 * selected order and passes it to the view model's cancel command.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using MobileEltaRaSale.ViewModels;
using ReactiveUI;
using ReactiveUI.XamForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileEltaRaSale.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderDetailsPage : ReactiveContentPage<OrderDetailsViewModel>
    {
        public OrderDetailsPage()
        {
            InitializeComponent();

            // The click subscription is tied to d and disposed on deactivation, so reactivating
            // the page does not stack duplicate handlers.
            this.WhenActivated(d =>
           {

               btOpenCancelPage.Events().Clicked.Subscribe(f =>
                      {
                    
                          // SelectedOrder is read at click time, so the cancel page always gets
                          // the order selected at that moment.
                          var cancelPage = new OrderCancelPage(ViewModel.SelectedOrder);
                          ViewModel.CancelOrderCommand.Execute(cancelPage).Subscribe();
                   

                         
               }).DisposeWith(d);
           });
        }
    }
}
