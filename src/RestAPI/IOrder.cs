/*
 * Refit HTTP client for orders: uploads one order, reads order headers and order lines through the
 * shared list endpoint, and posts CommandParams to a separate command endpoint for status updates.
 */
using MobileEltaRaSale.Models;
using Refit;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MobileEltaRaSale.RestAPI
{
    public interface IOrder
    {
        /// <summary>
        /// The order is written by Refit's configured content serializer, and the reply is read as
        /// a list of mobile orders.
        /// </summary>
        [Post("/uploadOrderdb.php")]
        Task<List<tbl_mg_order_fich_mobile>> SendOrder([Body(BodySerializationMethod.Serialized)] tbl_mg_order_fich_mobile listParams);
        [Post("/getListByParams.php")]
        Task<List<tbl_mg_order_fich>> GetOrderList([Body] PostParams postParams);
        [Post("/getListByParams.php")]
        Task<List<OrderLine>> GetOrderDetails([Body] PostParams postParams);
        [Post("/getListByParamsCommand.php")]
        Task<List<tbl_mg_order_fich>> UpdateOrderStatus([Body] CommandParams postParams);
    }
}
