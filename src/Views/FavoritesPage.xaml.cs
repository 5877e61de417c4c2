/*
 * Reactive page bound to FavoritesViewModel whose code-behind only loads its compiled XAML layout.
 */
using MobileEltaRaSale.ViewModels;
using ReactiveUI.XamForms;
using Xamarin.Forms.Xaml;

namespace MobileEltaRaSale.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FavoritesPage : ReactiveContentPage<FavoritesViewModel>
	{
		public FavoritesPage()
		{
			InitializeComponent();
		}
	}
}
