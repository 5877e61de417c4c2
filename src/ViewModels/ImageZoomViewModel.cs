/*
 * Backs an image zoom page. The image arrives as the "imageitem" navigation parameter, and
 * GoBackCommand pops the page through Prism's navigation service.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using Refit;
using MobileEltaRaSale.Services;
using ReactiveUI;
using System.Reactive.Disposables;
using System.Net.Http;
using MobileEltaRaSale.Helpers;
using MobileEltaRaSale.Models;
using Xamarin.Forms.Internals;
using MobileEltaRaSale.Data;
using Prism.Navigation;


namespace MobileEltaRaSale.ViewModels
{
    public class ImageZoomViewModel : ViewModelBase
    {
        private readonly INavigationService navigationService;

        private tbl_mg_imagelocal _selectedImage;
        public tbl_mg_imagelocal SelectedImage
        {
            get => _selectedImage;
            set => this.RaiseAndSetIfChanged(ref _selectedImage, value);
        }

        public ReactiveCommand<Unit, Unit> GoBackCommand { get; }


        public ImageZoomViewModel(INavigationService navigationService) : base(navigationService)
        {
            this.navigationService = navigationService;

            GoBackCommand = ReactiveCommand.Create(GoBack);
        }
        /// <summary>
        /// This is async void because ReactiveCommand.Create takes a synchronous action. The
        /// command finishes as soon as GoBackAsync starts, not when the navigation ends.
        /// </summary>
        private async void GoBack()
        {
            await navigationService.GoBackAsync();
        }
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // Without the key, SelectedImage keeps its previous value. A later navigation with no
            // parameter therefore still shows the last image.
            if (parameters.ContainsKey("imageitem"))
            {
                SelectedImage = parameters.GetValue<tbl_mg_imagelocal>("imageitem");
            }
        }
    }
}
