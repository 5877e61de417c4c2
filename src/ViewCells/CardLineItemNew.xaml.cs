/*
 * List cell whose layout comes from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileEltaRaSale.ViewCells
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CardLineItemNew : ViewCell
	{
		public CardLineItemNew ()
		{
			// Builds the XAML layout; named child elements exist only after this call.
			InitializeComponent ();
		}
	}
}
