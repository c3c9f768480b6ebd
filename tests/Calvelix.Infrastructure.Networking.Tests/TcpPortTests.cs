using System.Net;
using System.Net.Sockets;
using System.Text;
using Calvelix.Infrastructure.Networking.Ports;
using Polly;
using Xunit;

namespace Calvelix.Infrastructure.Networking.Tests;

public class TcpPortTests
{
    [Fact]
    public async Task Tcp_port_is_open_when_the_checker_names_it_and_keeps_the_connection_open()
    {
        // Port 0 lets the system pick a free port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var number = ((IPEndPoint)listener.LocalEndpoint).Port;
        var checker = Task.Run(() =>
        {
            using var client = listener.AcceptTcpClient();
            // The probe counts the port as open only when the checker names this same port number.
            client.GetStream().Write(Encoding.UTF8.GetBytes($"port {number}\n"));
            client.GetStream().ReadByte(); // holds the connection until the probe closes it
        });

        // The no-op policy gives a single try without retries.
        var port = new TcpPort(number, Policy.NoOp<bool>(), TimeSpan.FromSeconds(1));
        port.IsPortOpen("127.0.0.1");

        Assert.True(port.IsOpen);
        await checker;
        listener.Stop();
    }
}
