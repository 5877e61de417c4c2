/*
 * Code-behind for a XAML content view typed to a CategoryListViewModel through ReactiveUI, with
 * its markup compiled at build time.
 */
using MobileEltaRaSale.ViewModels;
using ReactiveUI.XamForms;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;

namespace MobileEltaRaSale.ContentTemplates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class cvCategoryMainName : ReactiveContentView<CategoryListViewModel>
    {
        public cvCategoryMainName()
        {
            // Loads the controls declared in the XAML; named elements are unset until this call
            // returns.
            InitializeComponent();
        }
    }
}
