/*
 * Reactive page bound to ImageZoomViewModel that loads its XAML, then appends a suffix to the view
 * model's title once activated.
 */
using System;
using MobileEltaRaSale.ViewModels;
using ReactiveUI;
using ReactiveUI.XamForms;
using Xamarin.Forms.Xaml;

namespace MobileEltaRaSale.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ImageZoomPage : ReactiveContentPage<ImageZoomViewModel>
	{
		public ImageZoomPage()
		{
			InitializeComponent();

			this.WhenActivated((Action<IDisposable> d) =>
			{
				// This runs on every activation, so each activation appends " Mekan" again.
				ViewModel.Title += " Mekan";
			});
		}
	}
}
