/*
 * Refit HTTP client that posts PostParams to the shared list endpoint and reads the reply as
 * product image records.
 */
using MobileEltaRaSale.Models;
using Refit;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace MobileEltaRaSale.RestAPI
{
    public interface IProductImage
    {
        [Post("/getListByParams.php")]
        Task<ObservableCollection<tbl_mg_imagelocal>> GetProductImageByParams([Body] PostParams listParams);
    }
}
