/*
 * Refit HTTP client that reads categories straight into CategoryListViewModel items, either all of
 * them by GET or filtered through PostParams posted to the shared list endpoint.
 */
using MobileEltaRaSale.Models;
using MobileEltaRaSale.ViewModels;
using Refit;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace MobileEltaRaSale.RestAPI
{
    public interface ICategory
    {
        [Get("/getCategories.php")]
        Task<ObservableCollection<CategoryListViewModel>> GetCategory();
        [Post("/getListByParams.php")]
        Task<ObservableCollection<CategoryListViewModel>> GetCategoryByParams([Body] PostParams listParams);
    }
}
