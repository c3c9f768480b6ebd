using System.Net;
using System.Net.Sockets;
using Calvelix.Utilities.Network;
using NetTools;
using Xunit;

namespace Calvelix.Utilities.Tests;

public class NetworkAdapterHelperTests
{
    [Fact]
    public void FindUnusedIpAddress_skips_an_address_with_a_listener_on_the_port()
    {
        // Port 0 lets the OS pick a free port, read back below.
        var listener = new TcpListener(IPAddress.Parse("127.0.0.2"), 0);
        listener.Start();
        try
        {
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            var range = new IPAddressRange(IPAddress.Parse("127.0.0.2"), IPAddress.Parse("127.0.0.4"));

            var helper = new NetworkAdapterHelper();

            Assert.Equal(IPAddress.Parse("127.0.0.3"), helper.FindUnusedIpAddress(range, checkUdp: false, port));
            // Nothing listens on the next port, so the first address comes back; 65535 wraps to 1
            // to stay a valid port.
            Assert.Equal(IPAddress.Parse("127.0.0.2"), helper.FindUnusedIpAddress(range, checkUdp: false, port + 1 == 65536 ? 1 : port + 1));
        }
        finally
        {
            listener.Stop();
        }
    }
}
