/*
 * Loads the product groups from the remote API and exposes them as CategoryList for a category
 * page. GetCategory posts an SQL text through a Refit ICategory client built on
 * MGConstants.MainUrl. It then gives each returned item the navigation service so the item can
 * open its own page. OnNavigatedTo switches the tabbed host to CardListPage when it receives
 * "gotocard" with the value 1.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;

using ReactiveUI;


using System.Collections.ObjectModel;

using MobileEltaRaSale.Services;
using Xamarin.Forms.Internals;


using MobileEltaRaSale.Helpers;
using MobileEltaRaSale.Models;
using Prism.Navigation;
using Prism.Navigation.TabbedPages;
using Refit;

using MobileEltaRaSale.RestAPI;

namespace MobileEltaRaSale.ViewModels
{
    public class MainCategoryListViewModel : ViewModelBase
    {

        private readonly INavigationService navigationService;


       

        private ObservableCollection<CategoryListViewModel> _categoryList;
        private string categoryTitle;



        public ObservableCollection<CategoryListViewModel> CategoryList
        {
            get => _categoryList;
            set => this.RaiseAndSetIfChanged(ref _categoryList, value);
        }


        public string CategoryTitle
        {
            get => categoryTitle;
            set => this.RaiseAndSetIfChanged(ref categoryTitle, value);
        }

        public MainCategoryListViewModel(INavigationService navigationService)
        : base(navigationService)
        {
            this.navigationService = navigationService;

             
                CategoryTitle = "Toparlar";
                IsBusy = true;
                // GetCategory is async void, so it returns at its first await. IsBusy is set to
                // false on the next line before the request completes, and GetCategory sets it to
                // false again once it is done.
                GetCategory();

                IsBusy = false;
            

        }



        public async void GetCategory()
        {
            var api = RestService.For<ICategory>(MGConstants.MainUrl);



            // The query skips the row whose group_code is 'main' and returns the groups ordered by
            // group_type_id.
            var postModel = new PostParams
            {
                sqlcommand = "select * from tbl_mg_web_mat_main_groups where group_code <>'main' order by group_type_id ",
            };

            try
            {
                var listdata = await api.GetCategoryByParams(postModel);


                // The whole collection instance is replaced rather than filled, so the setter
                // raises a change for CategoryList. On any failure the previous list stays and the
                // exception is dropped.
                CategoryList = listdata;



                CategoryList.ForEach(c => c.navigationService = navigationService);
            }
            catch (Exception)
            {
            }
            

            IsBusy = false;


        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            if (parameters.ContainsKey("gotocard"))
            {
                // Only the value 1 triggers the switch. FromAsync wraps the async tab selection,
                // and the selection starts when Subscribe is called.
                if (parameters.GetValue<int>("gotocard") == 1)
                {
                    Observable.FromAsync(async calToken =>
                    {
                        await navigationService.SelectTabAsync("CardListPage");
                    }).Subscribe();
                }
            }
        }









    }
}
