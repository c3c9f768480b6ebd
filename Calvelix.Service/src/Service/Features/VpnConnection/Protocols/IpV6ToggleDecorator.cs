/*
 * Wraps a VPN protocol strategy to turn IPv6 off while a connection is being tested, and back on
 * when it disconnects or is disposed. It combines its own OnVpnStateChanged handler with the
 * caller's state-changed callback using WithBefore, and passes the result to the inner protocol.
 * Initialize, Connect, Disconnect and Reconnect pass straight through. Each IPv6 step is logged
 * with the connection id from the shared context, and the connect and disconnect steps run under
 * child spans of that context's transactions.
 */
using Calvelix.Service.Features.VpnConnection.Callbacks;
using Calvelix.Service.Features.VpnConnection.Common;
using Calvelix.Service.Features.VpnConnection.Contexts;
using Calvelix.Service.Features.VpnConnection.Models;
using Calvelix.ServiceContracts.VPN;
using Calvelix.ServiceContracts.VPN.Models;
using FluentResults;

using NLog;

namespace Calvelix.Service.Features.VpnConnection.Protocols;

public class IpV6ToggleDecorator : IVpnProtocolStrategy
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
    private readonly IVpnProtocolStrategy _protocol;
    private readonly IIPv6 _ipv6;
    private readonly INetworkChecker _networkChecker;
    private readonly IVpnConnectionContext _context;

    public IpV6ToggleDecorator(IVpnProtocolStrategy protocol, IIPv6 ipv6, INetworkChecker networkChecker, IVpnConnectionContext context)
    {
        _protocol = protocol;
        _ipv6 = ipv6;
        _networkChecker = networkChecker;
        _context = context;
    }

    private Guid ConnectionId => _context.ConnectionId;

    public VpnProtocol Protocol => _protocol.Protocol;

    public void WithCallbacks(ProtocolCallbacks callbacks)
    {
        // The record copy keeps the percentage and error callbacks and replaces only the
        // state-changed one; if WithCallbacks is never called, OnVpnStateChanged never runs and
        // IPv6 is enabled only on dispose.
        _protocol.WithCallbacks(callbacks with
        {
            StateChangedCallback = callbacks.StateChangedCallback.WithBefore(OnVpnStateChanged)
        });
    }

    public Task Initialize()
    {
        return _protocol.Initialize();
    }

    public Task Connect()
    {
        return _protocol.Connect();
    }

    public Task Disconnect()
    {
        return _protocol.Disconnect();
    }

    public Task Reconnect()
    {
        return _protocol.Reconnect();
    }

    public async ValueTask DisposeAsync()
    {
        // IPv6 is re-enabled before the inner protocol is disposed, so a disposal that never
        // produced a Disconnected state still restores it.
        LogStartedEnablingIPv6("dispose");
        await _ipv6.TryToEnableIPv6();
        LogFinishedEnablingIPv6("dispose");

        await _protocol.DisposeAsync();
    }

    private async Task OnVpnStateChanged(VpnStateChanged stateChanged)
    {
        switch (stateChanged.State)
        {
            // Disabling runs inside the connection transaction's child span; the network check
            // after it is outside that span, is tagged with stage Ipv6Disabled and receives the
            // connection token.
            case ProtocolVpnState.TestingConnection:
            {
                using (var _ = _context.ConnectionTransaction.StartChild("ipv6-disable-stage"))
                {
                    LogStartedDisablingIPv6("connect");
                    await _ipv6.TryToDisableIPv6();
                    LogFinishedDisablingIPv6("connect");
                }

                await _networkChecker.CheckNetwork(ConnectionId, NetworkCheckStage.Ipv6Disabled, _context.ConnectionToken);
            }
                break;
            // Only Disconnected re-enables IPv6; every other state passes through the switch with
            // no effect.
            case ProtocolVpnState.Disconnected:
            {
                using (var _ = _context.DisconnectionTransaction.StartChild("ipv6-enable-stage"))
                {
                    LogStartedEnablingIPv6("disconnect");
                    await _ipv6.TryToEnableIPv6();
                    LogFinishedEnablingIPv6("disconnect");
                }
            }
                break;
        }
    }

    /// <summary>
    /// The context argument names the trigger, either dispose, connect or disconnect, in the log
    /// line.
    /// </summary>
    private void LogStartedEnablingIPv6(string context)
    {
        _logger.Info($"Started enabling IPv6 on {context}. ConnectionId: {ConnectionId}");
    }

    private void LogFinishedEnablingIPv6(string context)
    {
        _logger.Info($"Finished enabling IPv6 on {context}. ConnectionId: {ConnectionId}");
    }

    private void LogStartedDisablingIPv6(string context)
    {
        _logger.Info($"Started disabling IPv6 on {context}. ConnectionId: {ConnectionId}");
    }

    private void LogFinishedDisablingIPv6(string context)
    {
        _logger.Info($"Finished disabling IPv6 on {context}. ConnectionId: {ConnectionId}");
    }
}
