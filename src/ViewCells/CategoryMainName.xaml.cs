/*
 * A cell defined wholly by its compiled XAML; the constructor only loads that markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileEltaRaSale.ViewCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CategoryMainName : ViewCell
    {
        public CategoryMainName ()
        {
            InitializeComponent ();
        }
    }
}
