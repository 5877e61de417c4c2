/*
 * Returns false at once when the device reports no connection; otherwise it returns whether the
 * url host answers on port 80 within 5000 milliseconds.
 */
using Plugin.Connectivity;
using System;
using System.Threading.Tasks;

namespace MobileEltaRaSale.Helpers
{
    public class ConnectionService
    {
        public async  Task<bool> CheckConnection(string url)
        {
            if (!CrossConnectivity.Current.IsConnected)
                return false;

            return await CrossConnectivity.Current.IsRemoteReachable(url, 80, 5000);
        }
    }
}
