/*
 * Drives a login form whose command is enabled once the phone number and password are both
 * non-blank. A login looks up the user through the IUser service from the Splat locator. A found
 * user replaces the locally stored login in DataServices and is handed back to the previous page
 * under the "user" key. Arriving with such a user fills the form and logs in at once.
 */
using MobileEltaRaSale.Models;
using MobileEltaRaSale.RestAPI;
using MobileEltaRaSale.Services;
using Prism.Navigation;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Splat;
using System;
using System.Reactive;
using System.Reactive.Linq;
using Xamarin.Forms;

namespace MobileEltaRaSale.ViewModels
{
    public class UserConnectViewModel : ViewModelBase
    {
        private readonly INavigationService navigationService;
        private readonly DataServices dataServices;

        private string _telefonNo;
        public string TelefonNo
        {
            get => _telefonNo;
            set => this.RaiseAndSetIfChanged(ref _telefonNo, value);
        }

        /// <summary>
        /// Fed from LoginCommand.IsExecuting, but LoginUser returns as soon as it has subscribed to
        /// the request. IsWorking is therefore true only for that short call, while IsBusy spans
        /// the request itself.
        /// </summary>
        [ObservableAsProperty]
        public bool IsWorking { get; }

        private string _password;
        private tbl_mg_arap selectedArap;
        private ReactiveCommand<Unit, Unit> navigateToCreateUserCommand;
        private tbl_mg_arap _param_arap;

        public string Password
        {
            get => _password;
            set => this.RaiseAndSetIfChanged(ref _password, value);
        }


        public tbl_mg_arap SelectedArap
        {
            get => selectedArap;
            set => this.RaiseAndSetIfChanged(ref selectedArap, value);
        }

        public ReactiveCommand<Unit, Unit> LoginCommand { get; set; }

        public ReactiveCommand<Unit, Unit> GoBackCommand { get; }

        public ReactiveCommand<Unit, Unit> NavigateToCreateUserCommand
        {
            get
            {
                return navigateToCreateUserCommand ?? (navigateToCreateUserCommand = ReactiveCommand.Create(NavigateToCreateUser));
            }
        }

        public tbl_mg_arap ParamArap
        {
            get { return _param_arap; }
            set => this.RaiseAndSetIfChanged(ref _param_arap, value);
        }

        public UserConnectViewModel(INavigationService navigationService) : base(navigationService)
        {
            this.navigationService = navigationService;
            dataServices = new DataServices();

            // Login is enabled only while both fields hold non-whitespace text;
            // DistinctUntilChanged keeps repeated true or false values from reaching the command.
            var canLogin = this.WhenAnyValue(p => p.Password, u => u.TelefonNo,
                            (pass, tel) => !string.IsNullOrWhiteSpace(pass) && !string.IsNullOrWhiteSpace(tel)
                            && pass.Length > 0 && tel.Length > 0).DistinctUntilChanged();

            LoginCommand = ReactiveCommand.Create(LoginUser, canLogin);
            LoginCommand.IsExecuting.ToPropertyEx(this, x => x.IsWorking);

            GoBackCommand = ReactiveCommand.Create(GoBack);

        }

        private async void GoBack()
        {
            await navigationService.GoBackAsync();
        }

        async void NavigateToCreateUser()
        {
            await navigationService.NavigateAsync("CreateNewUserPage");
        }

        private void LoginUser()
        {
            // The request runs inside Observable.FromAsync and is started by the empty Subscribe,
            // so a thrown exception lands in the error handler, which only clears IsBusy.
            Observable.FromAsync(async calToken =>
            {
                 IsBusy = true;

                 var api = Locator.Current.GetService<IUser>();

                 // A probe record carries the phone number in arap_tel_home and the password in
                 // spe_code10 as the lookup criteria.
                 tbl_mg_arap user = new tbl_mg_arap();
                 user.arap_tel_home = TelefonNo;
                 user.spe_code10 = Password;

                 // ConfigureAwait(true) resumes on the captured context, so the property changes
                 // and navigation below run there.
                 var arapList = await api.GetUser(user).ConfigureAwait(true);

                 if (arapList.Count > 0)
                 {
                     SelectedArap = arapList[0];
                     // Clearing before inserting leaves only the newly found user stored; with
                     // several matches just the first is used, and with none the page stays open.
                     dataServices.ClearUserLogin();
                     dataServices.Insert(SelectedArap);

                     var p = new NavigationParameters();
                     p.Add("user", SelectedArap);

                     await navigationService.GoBackAsync(p);
                 }

                 IsBusy = false;
             }).Subscribe(_ => { }, ex => IsBusy = false);
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            if (parameters.ContainsKey("user"))
            {
                var p = parameters.GetValue<tbl_mg_arap>("user");
                // A passed user with a non-empty arap_code has its phone and password copied in
                // and is logged in straight away, without going through canLogin.
                if (p.arap_code.Length > 0)
                {
                    TelefonNo = p.arap_tel_home;
                    Password = p.spe_code10;

                    LoginUser();
                }
            }
        }
    }
}
