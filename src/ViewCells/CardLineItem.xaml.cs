/*
 * Code-behind for a list cell whose layout comes from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileEltaRaSale.ViewCells
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CardLineItem : ViewCell
	{
		public CardLineItem()
		{
			InitializeComponent();
		}
	}
}
