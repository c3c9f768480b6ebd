/*
 * Finds a free loopback port: binding to port 0 lets the operating system choose one, which is
 * read back before the listener stops.
 */
using System.Net;
using System.Net.Sockets;

namespace Calvelix.Infrastructure.ExternalAuthentication.HttpListener
{
    internal sealed class TCPListener : ITCPListener
    {
        int ITCPListener.GetRandomUnusedPort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
