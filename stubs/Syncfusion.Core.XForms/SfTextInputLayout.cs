// Stand-in for Syncfusion's SfTextInputLayout (not served): a ContentView around its input view.
using Xamarin.Forms;

namespace Syncfusion.XForms.TextInputLayout
{
    public class SfTextInputLayout : ContentView
    {
        public string Hint { get; set; }
        public double OutlineCornerRadius { get; set; }
    }
}
