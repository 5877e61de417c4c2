/*
 * Code-behind for a popup page whose layout is defined in compiled XAML.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;

namespace MobileEltaRaSale.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MiniCategoryListPage : PopupPage {
        
        public MiniCategoryListPage() {
            this.InitializeComponent();
        }
        
        /// <summary>
        /// Returning false leaves the back press unhandled here, so default back handling proceeds.
        /// </summary>
        protected override bool OnBackButtonPressed() {
            return false;
        }
    }
}
