/*
 * Refit HTTP client that posts PostParams to the shared list endpoint and reads the reply as
 * DeliveryCondition items.
 */
using MobileEltaRaSale.Models;
using Refit;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace MobileEltaRaSale.RestAPI
{
    public interface IDeliveryCondition
    {
        [Post("/getListByParams.php")]
        Task<ObservableCollection<DeliveryCondition>> GetDeliveryConditions([Body] PostParams listParams);
    }
}
