// Stand-in for Xam.Plugin.Connectivity (not served): whether this machine has a network, and
// whether a host answers on a TCP port.
using System;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading.Tasks;
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity.Abstractions
{
    /// <summary>
    /// Only these two members are given; the plugin's IConnectivity also has connection types,
    /// bandwidths and a ConnectivityChanged event.
    /// </summary>
    public interface IConnectivity
    {
        bool IsConnected { get; }
        Task<bool> IsRemoteReachable(string host, int port = 80, int msTimeout = 5000);
    }
}

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        public static IConnectivity Current { get; } = new Connectivity();

        class Connectivity : IConnectivity
        {
            public bool IsConnected => NetworkInterface.GetIsNetworkAvailable();

            public async Task<bool> IsRemoteReachable(string host, int port = 80, int msTimeout = 5000)
            {
                if (Uri.TryCreate(host, UriKind.Absolute, out var uri) && uri.Host.Length > 0)
                    host = uri.Host;
                using var client = new TcpClient();
                try
                {
                    var connect = client.ConnectAsync(host, port);
                    return await Task.WhenAny(connect, Task.Delay(msTimeout)) == connect && client.Connected;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }
    }
}
