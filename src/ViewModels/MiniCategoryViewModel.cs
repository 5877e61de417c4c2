/*
 * Backs a page where the user picks a sub-category entry. The page receives a SubCategory under
 * "minicat", and choosing an entry whose spe_code is not empty sends the user back with that
 * entry. A WhenAnyValue subscription on MiniSelectedMenu runs GoBackNavigateWithParams, which
 * passes the entry back under the "menu" key. GoBackNavigateCommand goes back without parameters.
 */
using System;
using System.Threading.Tasks;
using System.Reactive;
using System.Reactive.Linq;
using ReactiveUI;
using Prism.Mvvm;
using MobileEltaRaSale.Models;
using MobileEltaRaSale.Helpers;
using MobileEltaRaSale.Services;
using Refit;
using Prism.DryIoc;
using Prism.Navigation;

namespace MobileEltaRaSale.ViewModels
{
    public class MiniCategoryViewModel : ViewModelBase
    {
        private INavigationService _navigationService { get; }
        private string _message;
        public string Message { get => _message; set => this.RaiseAndSetIfChanged(ref _message, value); }

        private SubCategory _selectedcategory;
        public SubCategory SelectedCategory { get => _selectedcategory; set => this.RaiseAndSetIfChanged(ref _selectedcategory, value); }

        private SubCategory _miniSelectedMenu;
        public SubCategory MiniSelectedMenu { get => _miniSelectedMenu; set => this.RaiseAndSetIfChanged(ref _miniSelectedMenu, value); }

        public MiniCategoryViewModel(INavigationService navigationService) : base(navigationService)
        {
            _navigationService = navigationService;
            Message = "Wav bet ekena";
            SelectedCategory = new SubCategory();
            GoBackNavigateCommand = ReactiveCommand.CreateFromTask(GoBackNavigate);
            GoBackNavigateWithParams = ReactiveCommand.CreateFromTask(GoBackNavigateWith);
            // MiniSelectedMenu gets an empty SubCategory before the subscription is attached.
            // WhenAnyValue emits the current value at once, so this first value only triggers
            // navigation if its spe_code is already non-empty.
            MiniSelectedMenu = new SubCategory();

            // The try only covers building the subscription. Exceptions raised later inside the
            // Subscribe callback or by the command do not reach this catch.
            try
            {
                this.WhenAnyValue(f => f.MiniSelectedMenu)
                .Where(f => f != null && f.spe_code?.Length > 0)
                .Subscribe(f =>
                {
                    // Execute returns a cold observable, so this inner Subscribe is what actually
                    // runs the go-back command.
                    GoBackNavigateWithParams.Execute().Subscribe();
                });
            }
            catch (Exception ex)
            {
                Message = ex.Message;
            }
        }
        /// <summary>
        /// Goes back with whatever MiniSelectedMenu holds at the moment of execution, under the
        /// "menu" key.
        /// </summary>
        private async Task<Unit> GoBackNavigateWith()
        {
            NavigationParameters navigationParameters = new NavigationParameters
            {
                { "menu", MiniSelectedMenu }
            };
            await _navigationService.GoBackAsync(navigationParameters);

            return Unit.Default;
        }

        private async Task<Unit> GoBackNavigate()
        {

            await _navigationService.GoBackAsync();

            return Unit.Default;
        }
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);

            // Without a "minicat" key, SelectedCategory keeps its previous value, which on first
            // arrival is the empty SubCategory set in the constructor.
            if (parameters.ContainsKey("minicat"))
            {
                SelectedCategory = parameters.GetValue<SubCategory>("minicat");
            }
        }


        public ReactiveCommand<Unit, Unit> GoBackNavigateCommand { get; }
        public ReactiveCommand<Unit, Unit> GoBackNavigateWithParams { get; }
    }
}
