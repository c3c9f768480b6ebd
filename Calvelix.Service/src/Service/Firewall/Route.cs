using System.Net;

namespace Calvelix.Service.Firewall
{
    /// <summary>
    ///     Represents a network route.
    /// </summary>
    /// <param name="Destination"> The destination network of the route. </param>
    /// <param name="NetMask"> The subnet mask of the destination network. </param>
    /// <param name="Gateway"> The gateway to reach the destination network. </param>
    /// <param name="NetworkInterface"> The network interface associated with the route. </param>
    /// <param name="Metric"> The metric value of the route. </param>
    public record Route(IPAddress Destination, IPAddress NetMask, IPAddress Gateway, IPAddress NetworkInterface, int Metric);
}
