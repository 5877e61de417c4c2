/*
 * View model for the tabbed main page: it keeps the injected navigation service and sets a fixed
 * page title.
 */
using Prism.Navigation;

namespace MobileEltaRaSale.ViewModels
{
    public class TabbedMainViewModel : ViewModelBase
    {
        private readonly INavigationService navigationService;

        public TabbedMainViewModel(INavigationService navigationService) : base(navigationService)
        {
            this.navigationService = navigationService;
            Title = "Demo Market";
        }
    }
}
