/*
 * Refit interfaces describing the HTTP endpoints: each attribute gives the verb and relative path,
 * and Refit generates the implementation that sends the request and deserializes the reply into
 * the declared return type. Most methods POST a PostParams object as the request body instead of
 * using query strings.
 */
using MobileEltaRaSale.Helpers;
using MobileEltaRaSale.Models;
using MobileEltaRaSale.ViewModels;
using Newtonsoft.Json;
using Refit;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Threading.Tasks;

namespace MobileEltaRaSale.RestAPI.Clients
{
    public interface ICategory
    {
        [Get("/category")]
        Task<ObservableCollection<CategoryListViewModel>> GetCategory();

        /// <summary>
        /// Same path as GetCategory; only the verb differs, a POST with a filter body versus a GET
        /// without one.
        /// </summary>
        [Post("/category")]
        Task<ObservableCollection<CategoryListViewModel>> GetCategoryByParams([Body] PostParams listParams);
    }

    public interface IDeliveryCondition
    {
 
        [Post("/DeliveryCondition")]
        Task<ObservableCollection<DeliveryCondition>> GetDeliveryConditions([Body] PostParams listParams);
    }


    public interface IUser
    {
        /// <summary>
        /// Sends a tbl_mg_arap as the body and expects a collection back rather than a single
        /// record.
        /// </summary>
        [Post("/user")]
        Task<ObservableCollection<tbl_mg_arap>> GetUser([Body] tbl_mg_arap listParams);

        [Post("/register")]
        Task<ObservableCollection<tbl_mg_arap>> RegisterUser([Body] tbl_mg_arap listParams);

    }

    public interface IOrder
    {
        [Post("/order")]
        Task<List<tbl_mg_order_fich_mobile>> SendOrder([Body] tbl_mg_order_fich_mobile listParams);

        [Post("/getOrder")]
        Task<List<tbl_mg_order_fich>> GetOrderList([Body] PostParams postParams);

        [Post("/GetOrderDetails")]
        Task<List<OrderLine>> GetOrderDetails([Body] PostParams postParams);


        [Post("/UpdateOrderStatus")]
        Task<List<tbl_mg_order_fich>> UpdateOrderStatus([Body] CommandParams postParams);



    }

    public interface IProduct
    {
        /// <summary>
        /// Each placeholder is filled from the parameter of the same name, so renaming a parameter
        /// without changing the path breaks the generated client.
        /// </summary>
        [Get("/product/{group_code}/{Filter}/{SearchType}")]
        Task<ObservableCollection<ProductItemViewModel>> GetProducts(string group_code, string Filter, string SearchType);



        [Post("/product")]
        Task<ObservableCollection<ProductItemViewModel>> GetProductsByParams([Body] PostParams listParams);


        /// <summary>
        /// Returns the response body as a raw string instead of deserializing it, leaving parsing
        /// to the caller.
        /// </summary>
        [Post("/GetProductsByParamsJson")]
        Task<string> GetProductsByParamsJson([Body] PostParams listParams);


    }


    public interface IProductImage
    {
        [Post("/productimage")]
        Task<ObservableCollection<tbl_mg_imagelocal>> GetProductImageByParams([Body] PostParams listParams);

    }


    public interface ISubCategory
    {
        [Post("/subcategory")]
        Task<List<SubCategory>> GetSubCategory([Body] PostParams listParams);


    }

    public interface IAdverts
    {
        [Get("/adverts")]
        Task<ObservableCollection<tbl_mg_adv>> GetAdverts();

        /// <summary>
        /// GET and POST share this path; the POST result is typed as IEnumerable rather than
        /// ObservableCollection.
        /// </summary>
        [Post("/adverts")]
        Task<IEnumerable<tbl_mg_adv>> GetAdvertsByParams([Body] PostParams listParams);
    }





}
