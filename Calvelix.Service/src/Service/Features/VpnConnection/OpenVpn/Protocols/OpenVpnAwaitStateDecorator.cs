/*
 * Wraps another protocol strategy so that Disconnect waits, up to a configured timeout, until the
 * wrapped protocol reports the Disconnected state. WithCallbacks attaches OnStateChanged to the
 * caller's state callback through WithAfter. That handler sets a shared ManualResetEventSlim on
 * Disconnected and resets it on any other state. Disconnect first asks the inner protocol to
 * disconnect, then waits on that event and only logs whether it arrived, so a timeout raises no
 * error. Every other member forwards to the inner protocol unchanged.
 */
using NLog;
using Calvelix.Service.Features.VpnConnection.Callbacks;
using Calvelix.Service.Features.VpnConnection.Contexts;
using Calvelix.Service.Features.VpnConnection.Models;
using Calvelix.Service.Features.VpnConnection.OpenVpn.Options;
using Calvelix.Service.Features.VpnConnection.Protocols;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.Utilities;

namespace Calvelix.Service.Features.VpnConnection.OpenVpn.Protocols;

public class OpenVpnAwaitStateDecorator : IVpnProtocolStrategy
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    private readonly IVpnProtocolStrategy _protocol;
    private readonly IVpnConnectionContext _context;
    private readonly OpenVpnOptions _options;
    /// <summary>
    /// Starts unset. If the protocol already reported Disconnected before Disconnect is called and
    /// nothing reset it since, the event is still set and the wait returns at once.
    /// </summary>
    private readonly ManualResetEventSlim _disconnectedEvent = new (initialState: false);

    public OpenVpnAwaitStateDecorator(IVpnProtocolStrategy protocol, IVpnConnectionContext context, OpenVpnOptions options)
    {
        _protocol = protocol;
        _context = context;
        _options = options;
    }

    public VpnProtocol Protocol => _protocol.Protocol;

    public async Task Connect()
    {
        await _protocol.Connect();
    }

    public async Task Disconnect()
    {
        await _protocol.Disconnect();
        _logger.Info($"Waiting openvpn disconnected event on disconnect. ConnectionId: {_context.ConnectionId}");
        // The TimeSpan is cast to whole milliseconds, so a 5 second timeout waits 5000 ms. The
        // result is true only if OnStateChanged set the event within that time.
        var hasDisconnected = await _disconnectedEvent.WaitAsync((int)_options.DisconnectedStateAwaitTimeout.TotalMilliseconds);
        _logger.Info(hasDisconnected ? $"Received openvpn disconnected event on disconnect. ConnectionId: {_context.ConnectionId}" : $"Did not receive openvpn disconnected event on disconnect. ConnectionId: {_context.ConnectionId}");
    }

    public async ValueTask DisposeAsync()
    {
        _disconnectedEvent?.Dispose();
        await _protocol.DisposeAsync();
    }

    public async Task Initialize()
    {
        await _protocol.Initialize();
    }

    public async Task Reconnect()
    {
        await _protocol.Reconnect();
    }

    public void WithCallbacks(ProtocolCallbacks callbacks)
    {
        // The record copy made by 'with' replaces only the state callback, so every other callback
        // reaches the inner protocol unchanged.
        _protocol.WithCallbacks(callbacks with
        {
            StateChangedCallback = callbacks.StateChangedCallback.WithAfter(OnStateChanged)
        });
    }

    private Task OnStateChanged(VpnStateChanged vpnStateChanged)
    {
        if (vpnStateChanged.State == ProtocolVpnState.Disconnected)
        {
            _disconnectedEvent?.Set();
            return Task.CompletedTask;
        }

        // Any state other than Disconnected clears the event. A later Disconnect therefore waits
        // for a fresh Disconnected instead of returning on one from an earlier session.
        _disconnectedEvent?.Reset();
        return Task.CompletedTask;
    }
}
