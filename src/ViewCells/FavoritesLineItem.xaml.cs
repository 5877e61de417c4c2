/*
 * Code-behind for a list cell whose layout is defined in compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileEltaRaSale.ViewCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FavoritesLineItem : ViewCell
    {
        public FavoritesLineItem()
        {
            // Builds the XAML-defined views; without this call the cell stays empty.
            InitializeComponent();
        }
    }
}
