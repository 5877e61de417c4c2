/*
 * List cell whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileEltaRaSale.ViewCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainScreenShop : ViewCell
    {
        public MainScreenShop()
        {
            // Builds the child views declared in the XAML for this cell.
            InitializeComponent();
        }
    }
}
