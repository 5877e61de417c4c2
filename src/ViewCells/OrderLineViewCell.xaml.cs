/*
 * List cell that shows an OrderLine view model, with its layout taken from the paired XAML,
 * compiled at build time.
 */
using System.Reactive.Disposables;
using MobileEltaRaSale.Models;
using ReactiveUI;
using ReactiveUI.XamForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileEltaRaSale.ViewCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderLineViewCell : ReactiveViewCell<OrderLine>
    {
        public OrderLineViewCell()
        {
            // Builds the controls declared in the XAML; without this call the cell would be empty.
            InitializeComponent();
        }
    }
}
