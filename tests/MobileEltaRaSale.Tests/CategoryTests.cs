/*
 * Exercises the category flows from the category tab, the home page and a category's product list.
 * Each test starts the app on a fresh local db with Phone.Start, waits with Phone.Until for view
 * models filled from the server, then runs commands or taps rows and checks the page Phone.TopAs
 * finds on top. The third test walks one product list through paging, refresh, a text filter, a
 * failed offline page, a subcategory and a mini category popup, so each of its steps relies on the
 * list state the steps before it leave.
 */
using System.Linq;
using System.Reactive.Linq;
using System.Windows.Input;
using MobileEltaRaSale.Models;
using MobileEltaRaSale.ViewModels;
using MobileEltaRaSale.Views;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xunit;

namespace MobileEltaRaSale.Tests
{
    public class CategoryTests
    {
        [Fact]
        public void TheCategoryTabListsCategoriesAndATapOpensItsProducts()
        {
            var app = Phone.Start();
            var categories = (MainCategoryListViewModel)app.Tab<MainCategoryPage>().BindingContext;
            // The wait covers both the count and a set navigationService on every row, so the
            // select command below runs only once the rows are fully wired.
            Phone.Until(() => categories.CategoryList?.Count == 3 && categories.CategoryList.All(c => c.navigationService != null), "categories");
            Assert.DoesNotContain(categories.CategoryList, c => c.group_code == "main");

            ((ICommand)categories.CategoryList.First(c => c.group_code == "DRINK").SelectCategoryCommand).Execute(null);

            // TopAs polls until a ProductListPage is on top, because the navigation the command
            // starts need not be finished when Execute returns.
            var list = (ProductListViewModel)app.TopAs<ProductListPage>().BindingContext;
            Phone.Until(() => list.ProductList?.Count == 5, "the category's products");
            Assert.All(list.ProductList, p => Assert.Equal("DRINK", p.group_code));
            // The list's caption is the selected category's display name, not its code.
            Assert.Equal(categories.CategoryList.First(c => c.group_code == "DRINK").group_code_name, list.CaptionText);
        }

        [Fact]
        public void TheMainCategoryOnHomeGoesToTheCategoryTab()
        {
            var app = Phone.Start();
            var home = (MainPageViewModel)app.Tab<MainPage>().BindingContext;
            // Home lists four categories against the tab's three: the extra one is "main", which
            // the tab leaves out.
            Phone.Until(() => home.CategoryList.Count == 4, "home categories");

            ((ICommand)home.CategoryList.First(c => c.group_code == "main").SelectCategoryCommand).Execute(null);

            // Selecting "main" brings the tabbed page to the top with the category tab as its
            // current page.
            var tabs = app.TopAs<TabbedMainPage>();
            Assert.IsType<MainCategoryPage>(tabs.CurrentPage);
        }

        [Fact]
        public void SubcategoriesMiniCategoriesFilterAndPaging()
        {
            var app = Phone.Start();
            var categories = (MainCategoryListViewModel)app.Tab<MainCategoryPage>().BindingContext;
            Phone.Until(() => categories.CategoryList?.Count == 3 && categories.CategoryList.All(c => c.navigationService != null), "categories");
            ((ICommand)categories.CategoryList.First(c => c.group_code == "FOOD").SelectCategoryCommand).Execute(null);
            var page = app.TopAs<ProductListPage>();
            var list = (ProductListViewModel)page.BindingContext;
            // Three subcategories are expected: a leading "all" entry plus DAIRY and SWEET,
            // checked below.
            Phone.Until(() => list.ProductList?.Count == 20 && list.SubCategoryList.Count == 3, "first page and subcategories");
            Assert.Equal(new[] { "DAIRY", "SWEET" }, list.SubCategoryList.Skip(1).Select(s => s.spe_code).OrderBy(c => c));
            Assert.Equal("all", list.SubCategoryList[0].spe_code);
            Assert.Equal("hemmesi", list.SubCategoryList[0].spe_code_name);

            // Paging trace: the first page holds 20 products, one load more adds the last 2 for
            // 22, and a further load adds none and leaves ItemThreshHold at -1.
            list.LoadMoreCommand.Execute().Wait();
            Assert.Equal(22, list.ProductList.Count);
            list.LoadMoreCommand.Execute().Wait();
            Assert.Equal(22, list.ProductList.Count);
            Assert.Equal(-1, list.ItemThreshHold);

            // Refresh drops the extra page and reloads only the first 20.
            list.RefreshCommand.Execute().Wait();
            Phone.Until(() => list.ProductList.Count == 20, "the list loaded again");

            // The filter matches one product of the loaded 20, id 7; clearing it shows all 20
            // again.
            list.Filter = "4600000000007";
            Assert.Equal(new[] { 7 }, list.ProductList.Select(p => p.material_id));
            list.Filter = "";
            Assert.Equal(20, list.ProductList.Count);

            // With the server unreachable the load more fails; the wait on IsBusy shows the
            // failure ends the busy state and the list keeps its 20 rows.
            app.GoOffline();
            ((ICommand)list.LoadMoreCommand).Execute(null);
            Phone.Until(() => !list.IsBusy, "the failed page");
            app.GoOnline();
            Assert.Equal(20, list.ProductList.Count);
            // No product on the first page matches this text, but the page loaded while it is set
            // brings ids 2 and 1, so the filter applies to newly loaded pages too; clearing it
            // shows 22.
            list.Filter = "şokolad";
            Assert.Empty(list.ProductList);
            list.LoadMoreCommand.Execute().Wait();
            Assert.Equal(new[] { 2, 1 }, list.ProductList.Select(p => p.material_id));
            list.Filter = "";
            Assert.Equal(22, list.ProductList.Count);
            // An empty Unhandled list means the failed page never reached ReactiveUI's default
            // handler.
            Assert.Empty(Phone.Unhandled);

            var subcategories = page.FindByName<SfListView>("lstvSpecode1");
            // Finds a subcategory's visual row by the spe_code of its binding context, so a tap
            // can go through the row's own recognizers.
            View Row(string code) => ((StackLayout)subcategories.Content).Children.First(v => ((SubCategory)v.BindingContext).spe_code == code);

            Row("DAIRY").Tap();
            // DAIRY has no mini categories here, so the tap filters the list straight away to its
            // 4 products.
            Phone.Until(() => list.ProductList.Count == 4 && list.ProductList.All(p => p.spe_code1 == "DAIRY"), "the subcategory's products");

            // SWEET has mini categories, so the tap opens a MiniCategoryListPage popup listing
            // CANDY and CHOC instead of filtering.
            Row("SWEET").Tap();
            var popup = app.TopAs<MiniCategoryListPage>();
            var menu = popup.FindByName<CollectionView>("clvMenu");
            Assert.Equal(new[] { "CANDY", "CHOC" }, ((System.Collections.Generic.IEnumerable<SubCategory>)menu.ItemsSource).Select(m => m.spe_code).OrderBy(c => c));
            menu.SelectedItem = ((System.Collections.Generic.IEnumerable<SubCategory>)menu.ItemsSource).First(m => m.spe_code == "CANDY");

            // After the pick the same product list page is on top again rather than a new one, and
            // it narrows to CANDY's 2 products.
            Assert.Same(page, app.TopAs<ProductListPage>());
            Phone.Until(() => list.ProductList.Count == 2 && list.ProductList.All(p => p.spe_code2 == "CANDY"), "the mini category's products");
        }
    }
}
