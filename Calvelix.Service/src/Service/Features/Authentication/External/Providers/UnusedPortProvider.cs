using System.Net;
using System.Net.Sockets;

namespace Calvelix.Service.Features.Authentication.External.Providers;

/// <summary>
/// Lets the system pick a free loopback port.
/// </summary>
public class UnusedPortProvider : IUnusedPortProvider
{
    public int GetRandomUnusedPort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }
}
