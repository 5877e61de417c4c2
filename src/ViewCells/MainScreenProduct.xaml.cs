/*
 * A Xamarin.Forms list cell whose content comes entirely from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileEltaRaSale.ViewCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainScreenProduct : ViewCell
    {
        public MainScreenProduct()
        {
            // Builds the XAML-declared views; without this call the cell stays empty.
            InitializeComponent();
        }
    }
}
