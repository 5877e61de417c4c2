/*
 * A Xamarin.Forms page whose layout and controls come entirely from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileEltaRaSale.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserConnectPage : ContentPage
    {
        public UserConnectPage ()
        {
            // Builds the controls declared in XAML; named elements stay null until this runs.
            InitializeComponent ();
        }
    }
}
