/*
 * Local product image record that builds its URL from MGConstants.MainUrl and offers a command
 * that opens ImageZoomPage for an item. NavigationService is a settable property that is not
 * filled in here, so a caller must assign it before the command runs.
 */
using MobileEltaRaSale.Helpers;
using Prism.Navigation;
using ReactiveUI;
using System;
using System.Reactive;
using System.Threading.Tasks;

namespace MobileEltaRaSale.Models
{
    public class tbl_mg_imagelocal
    {
        public int imagelocalId { get; set; }
        public string imagelocalpath { get; set; }
        public DateTime imagelocaldate { get; set; }
        public int firm_id { get; set; }
        public int arap_id { get; set; }
        public int material_id { get; set; }

        public string material_code { get; set; }

        public string ImageFullPath
        {
            get
            {
                return string.Format("{0}/images/products/{1}", MGConstants.MainUrl, imagelocalpath);
            }
        }
        public INavigationService NavigationService { get; set; }

        /// <summary>
        /// Get-only; it is created once in the constructor and takes the item to show as its
        /// parameter.
        /// </summary>
        public ReactiveCommand<tbl_mg_imagelocal, Unit> GoToZoomImagePageCommand { get; }

        public tbl_mg_imagelocal()
        {
            // Wraps the async method, so each execution awaits one navigation and then yields
            // Unit.
            GoToZoomImagePageCommand = ReactiveCommand.CreateFromTask<tbl_mg_imagelocal, Unit>(GoToZoomImagePage);
        }

        private async Task<Unit> GoToZoomImagePage(tbl_mg_imagelocal item)
        {
            // The page receives the item under the key imageitem.
            var navparams = new NavigationParameters
                {
                    {"imageitem",item }
                };
            // A null NavigationService throws NullReferenceException here, which surfaces as the
            // command's exception.
            await NavigationService.NavigateAsync("ImageZoomPage", navparams);
            return Unit.Default;
        }


    }
}
