namespace MobileEltaRaSale.Views
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class MiniCategoryListPage : global::Rg.Plugins.Popup.Pages.PopupPage {
        
        public MiniCategoryListPage() {
            this.InitializeComponent();
        }
        
        /// <summary>
        /// Back-button handling returns false here; the XAML close button bound to
        /// GoBackNavigateCommand is how the pop-up is dismissed.
        /// </summary>
        protected override bool OnBackButtonPressed() {
            return false;
        }
    }
}
