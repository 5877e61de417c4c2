/*
 * Picks a row template for each Category item: items whose group_code is "main" get the icon cell,
 * and every other item gets the name cell. Both templates are built once in the constructor and
 * reused for every row.
 */
using MobileEltaRaSale.Models;
using MobileEltaRaSale.ViewCells;
using Xamarin.Forms;

namespace MobileEltaRaSale.TemplateSelectors
{
    public class CategoryTemplateSelector : DataTemplateSelector
    {
        public DataTemplate categoryMainName { get; set; }
        public DataTemplate categoryMainIcon { get; set; }
        public CategoryTemplateSelector()
        {
            categoryMainName = new DataTemplate(typeof(CategoryMainName));
            categoryMainIcon = new DataTemplate(typeof(CategoryMainIcon));
        }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Items must be non-null Category objects; any other type makes this cast throw.
            var vm = (Category)item;
            // The match is exact and case-sensitive, so "Main" or a null group_code gets the name
            // template.
            if (vm.group_code == "main")
            {
                return categoryMainIcon;
            }
            else
            {
                return categoryMainName;
            }
        }
    }
}
