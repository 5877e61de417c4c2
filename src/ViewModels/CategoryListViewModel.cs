/*
 * Wraps a category with a select command that navigates by group code. A "main" group opens the
 * tabbed main page on its main-category tab; any other group opens the product list page with this
 * category passed as the "category" parameter.
 */
using System;
using MobileEltaRaSale.Models;
using Prism.Navigation;
using ReactiveUI;

namespace MobileEltaRaSale.ViewModels
{
    public class CategoryListViewModel : Category
    {
        private INavigationService _navigationService;

        public INavigationService navigationService
        {
            get { return _navigationService; }
            set { _navigationService = value; }
        }

        private IReactiveCommand selectCategoryCommand;
        /// <summary>
        /// Created lazily on first access and cached in the field.
        /// </summary>
        public IReactiveCommand SelectCategoryCommand => selectCategoryCommand ?? (selectCategoryCommand = ReactiveCommand.Create(SelectCategory));

        async void SelectCategory()
        {
            var navparams = new NavigationParameters
            {
                {"category", this}
            };

            // The comparison is exact and case-sensitive, so only the literal "main" takes the
            // first branch.
            if (group_code == "main")
            {
                await navigationService.NavigateAsync("TabbedMainPage?selectedTab=MainCategoryPage");
            }
            else
            {
                await navigationService.NavigateAsync("ProductListPage", navparams);
            }

        }

        public CategoryListViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
        }
    }
}
