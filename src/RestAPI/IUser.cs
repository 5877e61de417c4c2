/*
 * Refit HTTP client in which login and registration both post a tbl_mg_arap record as the body and
 * read back a collection of them.
 */
using MobileEltaRaSale.Models;
using Refit;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace MobileEltaRaSale.RestAPI
{
    public interface IUser
    {
        [Post("/ArapLogin.php")]
        Task<ObservableCollection<tbl_mg_arap>> GetUser([Body] tbl_mg_arap listParams);

        [Post("/ArapModule.php")]
        Task<ObservableCollection<tbl_mg_arap>> RegisterUser([Body] tbl_mg_arap listParams);



    }
}
