/*
 * Cancels an order from a popup. The chosen reason (SelectedDesc), the free text (CurrentDesc) and
 * the order id go to the server as an update-status SQL command, together with a query that
 * rereads the order head. On success the local CurrentOrder is switched to status 104 with the
 * same values, the profile's copy is refreshed and the popup closes. On failure an alert shows the
 * error and the popup stays open. CurrentOrder must be set before the command runs.
 */
using MobileEltaRaSale.Helpers;
using MobileEltaRaSale.Models;
using MobileEltaRaSale.RestAPI;
using Refit;
using ReactiveUI;
using System;
using System.Threading.Tasks;
using System.Reactive;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace MobileEltaRaSale.ViewModels
{
    public class OrderCancelViewModel : ReactiveObject
    {
        private string selectedDesc;
        public string SelectedDesc { get => selectedDesc; set => this.RaiseAndSetIfChanged(ref selectedDesc, value); }
        private string _currentDesc;
        public string CurrentDesc { get => _currentDesc; set => this.RaiseAndSetIfChanged(ref _currentDesc, value); }
        private tbl_mg_order_fich _currentOrder;
        public tbl_mg_order_fich CurrentOrder { get => _currentOrder; set => this.RaiseAndSetIfChanged(ref _currentOrder, value); }
        public OrderCancelViewModel()
        {
            CloseActiveWindowCommand = ReactiveCommand.CreateFromTask(CloseActiveWindow);
        }
        public ReactiveCommand<Unit,Unit> CloseActiveWindowCommand { get; }
        private async Task<Unit> CloseActiveWindow()
        {
            try
            {
                var api = RestService.For<IOrder>(MGConstants.MainUrl);
                CommandParams commandParams = new CommandParams
                {
                    sqlcommand = SqlGenerator.UpdateOrderStatus(CurrentOrder.fich_id, 104, "Ýatyryldy", SelectedDesc, CurrentDesc),
                    sqlget = SqlGenerator.GetOrderHeadById(CurrentOrder.fich_id)
                };
                // CurrentOrder is only changed after this call returns. If the call throws,
                // control jumps to the alert and CurrentOrder keeps its earlier values.
                await api.UpdateOrderStatus(commandParams).ConfigureAwait(true);
                CurrentOrder.ord_status_id = 104;
                CurrentOrder.ord_status_name = "Ýatyryldy";
                CurrentOrder.spe_code = SelectedDesc;
                CurrentOrder.group_code = CurrentDesc;
                // Failures while refreshing the profile's copy are ignored, so the popup still
                // closes after a successful server update.
                try
                {
                    UserProfileViewModel.Instance.UpdateOrder(CurrentOrder);
                }
                catch { }
            }
            catch (Exception ex)
            {
                // DisplayAlert is not awaited, so the method returns while the alert is still on
                // screen.
                Application.Current.MainPage.DisplayAlert("Ops", ex.Message, "OK");
                return Unit.Default;
            }

            await PopupNavigation.Instance.PopAsync();
            return Unit.Default;
        }
    }
}
