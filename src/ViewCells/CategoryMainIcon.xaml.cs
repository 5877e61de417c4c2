/*
 * A ViewCell whose content is built from its paired XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileEltaRaSale.ViewCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CategoryMainIcon : ViewCell
    {
        public CategoryMainIcon ()
        {
            InitializeComponent ();
        }
    }
}
