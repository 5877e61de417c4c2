/*
 * A list or table cell whose layout comes entirely from its build-time compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileEltaRaSale.ViewCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CardLineSend : ViewCell
    {
        public CardLineSend ()
        {
            InitializeComponent ();
        }
    }
}
