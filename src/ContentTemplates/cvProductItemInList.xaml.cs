/*
 * Compiled XAML view typed to a ProductItemViewModel, whose constructor only builds the layout.
 */
using FFImageLoading.Forms;
using MobileEltaRaSale.ViewModels;
using ReactiveUI.XamForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileEltaRaSale.ContentTemplates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class cvProductItemInList : ReactiveContentView<ProductItemViewModel>
    {
        public cvProductItemInList()
        {
            // Creates the controls declared in the paired XAML, so any code that uses them must
            // run after this call.
            InitializeComponent();
        }
    }
}
