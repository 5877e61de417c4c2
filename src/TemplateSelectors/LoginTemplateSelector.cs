/*
 * Supplies the same row template, the user-connection cell, for every item, whatever its type or
 * values.
 */
using MobileEltaRaSale.Models;
using MobileEltaRaSale.ViewCells;
using Xamarin.Forms;

namespace MobileEltaRaSale.TemplateSelectors
{
    public class LoginTemplateSelector : DataTemplateSelector
    {
        public DataTemplate loginUserTemplate { get; set; }

        public LoginTemplateSelector()
        {
            loginUserTemplate = new DataTemplate(typeof(UserConnectViewCell));
        }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // The item and container are ignored, so one shared template instance serves every
            // row.
            return loginUserTemplate;
        }

    }
}
