/*
 * A list cell, built from compiled XAML, that shows one tbl_mg_order_fich item through
 * ReactiveUI's view cell base.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using ReactiveUI.XamForms;
using MobileEltaRaSale.Models;

namespace MobileEltaRaSale.ViewCells
{    
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderHeadViewCell : ReactiveViewCell<tbl_mg_order_fich>
    {
        public OrderHeadViewCell()
        {
            // Creates the controls declared in the paired XAML, which must exist before anything
            // binds to them.
            InitializeComponent();
        }
    }
}
