/*
 * Refit HTTP clients for products and subcategories. Most calls post PostParams to the shared list
 * endpoint, so the parameters decide what the server lists and the declared return type decides
 * how the reply is read.
 */
using MobileEltaRaSale.Models;
using MobileEltaRaSale.ViewModels;
using Refit;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace MobileEltaRaSale.RestAPI
{
    public interface IProduct
    {
        /// <summary>
        /// Refit fills each braced query placeholder from the parameter of the same name.
        /// </summary>
        [Get("/getProducts.php?group_code={group_code}&searchtext={Filter}&searchtype={SearchType}")]
        Task<ObservableCollection<ProductItemViewModel>> GetProducts(string group_code, string Filter, string SearchType);
        [Post("/getListByParams.php")]
        Task<ObservableCollection<ProductItemViewModel>> GetProductsByParams([Body] PostParams listParams);
        /// <summary>
        /// Sends the same request as the call above but returns the raw response body as a string.
        /// </summary>
        [Post("/getListByParams.php")]
        Task<string> GetProductsByParamsJson([Body] PostParams listParams);
    }

    public interface ISubCategory
    {
        [Post("/getListByParams.php")]
        Task<List<SubCategory>> GetSubCategory([Body] PostParams listParams);
    }
}
