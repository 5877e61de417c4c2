/*
 * Code-behind for a ViewCell whose content is defined in compiled XAML and built on construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PancakeView;

namespace MobileEltaRaSale.ViewCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductItemInList : ViewCell
    {
        public ProductItemInList()
        {
            // Builds the cell's content from its XAML; without this call the cell shows nothing.
            InitializeComponent();
        }
    }
}
