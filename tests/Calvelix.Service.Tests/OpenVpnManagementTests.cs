using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Calvelix.Vpn;
using Xunit;

namespace Calvelix.Service.Tests;

/// <summary>
/// The session with OpenVPN's management interface, against a loopback listener that plays
/// OpenVPN's part.
/// </summary>
public class OpenVpnManagementTests
{
    [Fact]
    public async Task Handler_ReleasesHold_AnswersCredentials_AndReportsStates()
    {
        // Port 0 lets the OS choose a free port, which is read back after Start.
        using var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;

        var factory = new OpenVpnManagementClientFactory(new WinProcessManager());
        // The connect is started before Accept so both sides meet, and it is awaited only later.
        // The test's own process id passes the factory's check for a live process.
        var connecting = factory.ConnectAsync("127.0.0.1", port, Environment.ProcessId, TimeSpan.FromSeconds(5), CancellationToken.None);
        using var openVpn = await listener.AcceptTcpClientAsync();
        var reader = new StreamReader(openVpn.GetStream(), Encoding.UTF8);
        // The "\n" endings and AutoFlush make each line reach the handler as soon as it is
        // written, one message per line.
        var writer = new StreamWriter(openVpn.GetStream()) { NewLine = "\n", AutoFlush = true };

        // The double quote in the password must come out escaped as \" inside the quoted argument.
        var connection = new OpenVpnConnection("/tmp/c.ovpn", "user", "pa\"ss");
        using var handler = new OpenVpnManagementMessageCallbackHandler(await connecting, connection);
        var states = new List<OpenVpnState>();
        var errors = new List<OpenVpnError>();
        handler.StateChanged += states.Add;
        handler.ErrorOccured += errors.Add;

        // StartAsync must send these three commands in this order, before anything is read from
        // OpenVPN.
        await handler.StartAsync();
        Assert.Equal("state on", await reader.ReadLineAsync());
        Assert.Equal("log on", await reader.ReadLineAsync());
        Assert.Equal("hold release", await reader.ReadLineAsync());

        // The read loop runs before the prompt is written, so the prompt is answered by RunAsync
        // and not by StartAsync.
        var running = handler.RunAsync(CancellationToken.None);
        await writer.WriteLineAsync(">PASSWORD:Need 'Auth' username/password");
        Assert.Equal("username \"Auth\" \"user\"", await reader.ReadLineAsync());
        Assert.Equal("password \"Auth\" \"pa\\\"ss\"", await reader.ReadLineAsync());

        // GET_CONFIG must surface as CreatingTunnel and CONNECTED as Connected. No other state may
        // be raised.
        await writer.WriteLineAsync(">STATE:1700000000,GET_CONFIG,,,,,,");
        await writer.WriteLineAsync(">STATE:1700000001,CONNECTED,SUCCESS,10.8.0.2,198.51.100.7,1194,,");
        await writer.WriteLineAsync(">LOG:1700000002,N,TLS Error: TLS handshake failed");
        // Closing the socket ends RunAsync; WaitAsync caps the wait at 5 seconds.
        openVpn.Close();
        await running.WaitAsync(TimeSpan.FromSeconds(5));

        Assert.Equal(new[] { OpenVpnState.CreatingTunnel, OpenVpnState.Connected }, states);
        Assert.Equal(OpenVpnErrorType.TlsHandshakeFailed, Assert.Single(errors).ErrorType);
    }

    [Fact]
    public async Task ClientFactory_GivesUp_WhenTheProcessHasExited()
    {
        // A process that exits at once; after the wait, its id names an exited process.
        using var exited = Process.Start(new ProcessStartInfo("true") { UseShellExecute = false })!;
        await exited.WaitForExitAsync();
        // Nothing listens on this port, so connects keep failing and the factory can only stop
        // through its process check or its time limit.
        var freePort = GetFreePort();

        var factory = new OpenVpnManagementClientFactory(new WinProcessManager());

        await Assert.ThrowsAsync<SocketException>(() =>
            factory.ConnectAsync("127.0.0.1", freePort, exited.Id, TimeSpan.FromSeconds(30), CancellationToken.None));
    }

    /// <summary>
    /// The listener stops on dispose, leaving the port free. Another process can still take it
    /// before it is used.
    /// </summary>
    private static int GetFreePort()
    {
        using var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        return ((IPEndPoint)listener.LocalEndpoint).Port;
    }
}
