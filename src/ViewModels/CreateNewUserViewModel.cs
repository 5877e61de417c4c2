/*
 * Collects a new customer's details and registers them through the IUser REST service resolved
 * from Splat's locator. Registration is enabled only when name, home phone and spe_code10 are all
 * filled. On a non-empty reply, the first returned user replaces any stored login in local storage
 * and is handed back to the previous page as the "user" navigation parameter.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using MobileEltaRaSale.Helpers;
using MobileEltaRaSale.Models;
using MobileEltaRaSale.RestAPI;
using MobileEltaRaSale.Services;
using Prism.Navigation;
using Refit;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Splat;

namespace MobileEltaRaSale.ViewModels
{
    public class CreateNewUserViewModel : ViewModelBase
    {
        private readonly INavigationService navigationService;
        private tbl_mg_arap _newUser;
        readonly DataServices dataServices = new DataServices();

        public ReactiveCommand<Unit, Unit> RegisterUserCommand { get; }

        public tbl_mg_arap NewUser
        {
            get => _newUser;
            set => this.RaiseAndSetIfChanged(ref _newUser, value);
        }

        [ObservableAsProperty]
        public bool IsRunning { get; }

        public CreateNewUserViewModel(INavigationService navigationService)
            :base (navigationService)
        {
            this.navigationService = navigationService;
       
            _newUser = new tbl_mg_arap();
            // Pre-assigns a 32-character upper-case code from a new GUID without hyphens.
            _newUser.arap_code = Guid.NewGuid().ToString().Replace("-", "").ToUpper();

            // street and address are optional, hence not involved in reactive observable validation
            var notNull = this.WhenAnyValue(
                n => n.NewUser.arap_name,
                t => t.NewUser.arap_tel_home,
                p => p.NewUser.spe_code10,
                (n, t, p) => !string.IsNullOrEmpty(n) && !string.IsNullOrEmpty(t) && !string.IsNullOrEmpty(p)
            );

            RegisterUserCommand = ReactiveCommand.CreateFromObservable(RegisterNewUser, notNull);
             // IsRunning mirrors whether registration is executing.
             RegisterUserCommand.IsExecuting.ToPropertyEx(this, x => x.IsRunning);
            // Subscribing to ThrownExceptions keeps errors from reaching ReactiveUI's default
            // handler; they are ignored here.
            RegisterUserCommand.ThrownExceptions.Subscribe(ex => { });
        }
        IObservable<Unit> RegisterNewUser()
        {
            // FromAsync starts the async body on each subscription, which the command makes on
            // each execution.
            return Observable.FromAsync(async calToken =>
            {
                var svc = Locator.Current.GetService<IUser>();

                var users = await svc.RegisterUser(NewUser);

                // An empty reply leaves the page open and local storage unchanged.
                if (users.Count > 0)
                {
                    var newuser = users.FirstOrDefault();
                    dataServices.ClearUserLogin();
                    dataServices.Insert<tbl_mg_arap>(newuser);

                    var navParams = new NavigationParameters
                    {
                        {"user", newuser}
                    };
                    await navigationService.GoBackAsync(navParams);
                }
            });
        }


    }
}
