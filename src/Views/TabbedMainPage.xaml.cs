/*
 * Code-behind for a tabbed page whose XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileEltaRaSale.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TabbedMainPage : TabbedPage {
        public TabbedMainPage () {
            // Builds the tabs declared in the XAML; named elements exist only after this call.
            InitializeComponent();
        }
    }
}
