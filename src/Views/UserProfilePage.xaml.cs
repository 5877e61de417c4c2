using System;
using ReactiveUI;
using ReactiveUI.XamForms;
using Xamarin.Forms;
using MobileEltaRaSale.ViewModels;
using System.Reactive.Disposables;
using MobileEltaRaSale.Models;
using System.Reactive.Linq;
using Xamarin.Forms.Xaml;

namespace MobileEltaRaSale.Views
{
    
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserProfilePage : ReactiveContentPage<UserProfileViewModel>
    {
        public UserProfilePage()
        {
            InitializeComponent();

            // The subscription is tied to the page's activation, so disposing d on deactivation
            // drops the tap handler and a later activation attaches a fresh one instead of
            // stacking duplicates.
            this.WhenActivated(d =>
            {
                // Each tapped item is cast to tbl_mg_order_fich, and any other item type throws.
                // The inner Subscribe is what actually runs the command, since Execute only
                // returns an observable.
                lstOrders.Events().ItemTapped.Subscribe(f => ViewModel.LoadOrderDetailsCommand.Execute((tbl_mg_order_fich)(f.Item)).Subscribe()).DisposeWith(d);

            });

        }
    }
}
