/*
 * A Xamarin.Forms page bound to CardListViewModel that wires view events and view-model commands
 * together through Rx subscriptions. On activation it registers an alert handler for the
 * ShowException interaction and hooks the four delivery radio buttons, and both are disposed on
 * deactivation. Each appearance builds a fresh set of subscriptions that load the user, refresh
 * the card lines and resize lstBusketLines. A SerialDisposable makes each new set replace the one
 * before it.
 */
using System;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ReactiveUI.XamForms;
using MobileEltaRaSale.ViewModels;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using ReactiveUI;

namespace MobileEltaRaSale.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CardListPage : ReactiveContentPage<CardListViewModel>
    {
        public CardListPage()
        {
            InitializeComponent();

            this.WhenActivated(d => {
                // The handler shows the message without awaiting DisplayAlert, so the interaction
                // completes while the alert is still open. SetOutput must be called, or ReactiveUI
                // treats the interaction as unhandled.
                this.ViewModel.ShowException.RegisterHandler(input =>
                {
                    Application.Current.MainPage.DisplayAlert("Ops", input.Input, "OK");
                    input.SetOutput(input.Input);
                }).DisposeWith(d);


                // Passing the activation's CompositeDisposable ties the radio-button subscriptions
                // to the same lifetime, so they are removed when the page deactivates and not
                // duplicated on the next activation.
                RegisterEvents(d);
            });
        }

        /// <summary>
        /// Needs ViewModel to be set, because every handler reads DeliveryConditionList from it
        /// when its button becomes checked.
        /// </summary>
        public void RegisterEvents(CompositeDisposable d)
        {
            // Each radio button, when it becomes checked, maps to a fixed index in
            // DeliveryConditionList, in the order del1 to del4. If the list has fewer entries, the
            // empty catch leaves SelectedDelivery unchanged.
            this.del1.Events()
                    .CheckedChanged
                    .Where(g => g.Value)
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Subscribe(g => {
                        try {
                            this.ViewModel.SelectedDelivery = this.ViewModel.DeliveryConditionList[0];
                        }
                        catch (Exception) { }
                    })
                    .DisposeWith(d);


            this.del2.Events()
                    .CheckedChanged
                    .Where(g => g.Value)
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Subscribe(g => {
                        try
                        {
                            this.ViewModel.SelectedDelivery = this.ViewModel.DeliveryConditionList[1];
                        }
                        catch (Exception) { }
                    })
                    .DisposeWith(d);


            this.del3.Events()
                    .CheckedChanged
                    .Where(g => g.Value)
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Subscribe(g => {
                        try
                        {
                            this.ViewModel.SelectedDelivery = this.ViewModel.DeliveryConditionList[2];
                        }
                        catch (Exception) { }
                    })
                    .DisposeWith(d);


            this.del4.Events()
                    .CheckedChanged
                    .Where(g => g.Value)
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Subscribe(g => {
                        try
                        {
                            this.ViewModel.SelectedDelivery = this.ViewModel.DeliveryConditionList[3];
                        }
                        catch (Exception) { }
                    })
                    .DisposeWith(d);

        }

        /// <summary>
        /// Assigning a new value to Disposable disposes the previous one, so only the latest
        /// appearance's subscriptions stay alive.
        /// </summary>
        readonly SerialDisposable appearance = new SerialDisposable();

        protected override void OnAppearing()
        {
            base.OnAppearing();
            var d = new CompositeDisposable();
            appearance.Disposable = d;

            try
            {
                // This only fires while SelectedUser is null, so the signed-in customer is loaded
                // once rather than on every appearance. Each appearance disposes the subscriptions
                // of the one before.
                this.WhenAnyValue(x => x.ViewModel.SelectedUser)
                    .Where(x => (x == null))
                    .Select(x => Unit.Default)
                    .InvokeCommand(this.ViewModel.LoadConnectedUserCommand)
                    .DisposeWith(d);

                // WhenAnyValue emits the current value at once, so a non-null command runs once on
                // each appearance and again if the property changes to another non-null command.
                this.WhenAnyValue(x => x.ViewModel.RefreshCardLinesCommand)
                    .Where(x => x != null)
                    .Select(x => Unit.Default)
                    .InvokeCommand(this.ViewModel.RefreshCardLinesCommand)
                    .DisposeWith(d);


                // The height is 130 per line, so 3 lines request 390. A count of 0 is filtered
                // out, which leaves the last height in place.
                this.WhenAnyValue(x => x.ViewModel.BusketLines.Count)
                       .Where(x => x > 0)
                       .Subscribe(x => {
                           this.lstBusketLines.HeightRequest = x * 130;
                        })
                       .DisposeWith(d);
            }
            catch (Exception ex)
            {
                // Errors thrown while the subscriptions are set up go to the ShowException
                // handler. Subscribe is needed because Handle does nothing until it is subscribed.
                this.ViewModel.ShowException.Handle(ex.Message).Subscribe();
            }
        }
    }
}
