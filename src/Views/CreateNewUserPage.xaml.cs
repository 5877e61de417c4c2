/*
 * Code-behind for a reactive page: on each activation it sets the view model's title and binds its
 * register command to the page's button.
 */
using ReactiveUI;
using ReactiveUI.XamForms;
using System.Reactive.Disposables;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileEltaRaSale.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateNewUserPage : ReactiveContentPage<ViewModels.CreateNewUserViewModel>
    {
        public CreateNewUserPage()
        {
            InitializeComponent();


            this.WhenActivated(d =>
            {
                ViewModel.Title = "Täze ullanyjy";

                // DisposeWith(d) releases the binding on deactivation, so repeated activations
                // don't stack bindings.
                this.BindCommand(ViewModel, vm => vm.RegisterUserCommand, v => v.btRegisterUser).DisposeWith(d);
            });
        }
    }
}
