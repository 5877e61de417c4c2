/*
 * Cell that LoginTemplateSelector uses for every login row; the constructor loads its compiled
 * XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileEltaRaSale.ViewCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserConnectViewCell : ViewCell
    {
        public UserConnectViewCell()
        {
            InitializeComponent();
        }
    }
}
