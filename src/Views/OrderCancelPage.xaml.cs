/*
 * Shows a popup whose bound view model receives the given order header and tracks, as
 * SelectedDesc, the text of the radio button currently checked in the page's group.
 */
using MobileEltaRaSale.Models;
using MobileEltaRaSale.ViewModels;
using Rg.Plugins.Popup.Pages;
using Syncfusion.XForms.Buttons;
using System;
using System.Reactive.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileEltaRaSale.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderCancelPage : PopupPage
    {
        public OrderCancelViewModel ViewModel { get; set; }
        public tbl_mg_order_fich CurrentOrder { get; set; }

        public OrderCancelPage(tbl_mg_order_fich orderHead)
        {

            // Must run first, because it creates the XAML controls such as baha and radioGroup
            // that later lines read.
            InitializeComponent();
            ViewModel = new OrderCancelViewModel();
            

            BindingContext = ViewModel;

            ViewModel.CurrentOrder = orderHead;


            // SelectedDesc starts from the preset marked IsChecked in XAML; each later pick copies
            // the radio button's Text and is applied on the UI scheduler.
            ViewModel.SelectedDesc = baha.Text;
            // FromEventPattern attaches the handler to radioGroup.CheckedChanged on subscribe, and
            // the cast expects each CurrentItem to be an SfRadioButton.
            Observable.FromEventPattern<Syncfusion.XForms.Buttons.CheckedChangedEventArgs>(
            x => radioGroup.CheckedChanged += x,
            x => radioGroup.CheckedChanged -= x
            ).ObserveOn(ReactiveUI.RxApp.MainThreadScheduler).Subscribe(g => { ViewModel.SelectedDesc = ((SfRadioButton)g.EventArgs.CurrentItem).Text; });
        }
    }
}
