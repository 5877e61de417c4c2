/*
 * A Xamarin.Forms view cell whose layout comes entirely from its paired XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileEltaRaSale.ViewCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CategoryTemplate : ViewCell
    {
        public CategoryTemplate()
        {
            // Builds the cell's views from the compiled XAML.
            InitializeComponent();
        }
    }
}
