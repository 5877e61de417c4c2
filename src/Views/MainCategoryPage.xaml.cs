/*
 * Xamarin.Forms page code-behind; its layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileEltaRaSale.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainCategoryPage : ContentPage
    {
        public MainCategoryPage()
        {
            // Builds the XAML-defined controls; without this call the page shows no content.
            InitializeComponent();
        }
    }
}
