/*
 * List cell code-behind; its constructor loads the layout from the paired compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileEltaRaSale.ViewCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SpeCode1ViewCell : ViewCell
    {
        public SpeCode1ViewCell()
        {
            InitializeComponent();
        }
    }
}
