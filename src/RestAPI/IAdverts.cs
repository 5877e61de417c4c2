/*
 * Refit HTTP client for adverts: a GET returns the whole list, while a POST sends PostParams as
 * the request body to the shared list endpoint.
 */
using MobileEltaRaSale.Models;
using Refit;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace MobileEltaRaSale.RestAPI
{
    public interface IAdverts
    {
        [Get("/getAdverts.php")]
        Task<ObservableCollection<tbl_mg_adv>> GetAdverts();
        [Post("/getListByParams.php")]
        Task<IEnumerable<tbl_mg_adv>> GetAdvertsByParams([Body] PostParams listParams);
    }
}
