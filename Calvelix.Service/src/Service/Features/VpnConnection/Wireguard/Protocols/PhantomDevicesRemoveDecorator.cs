/*
 * Wraps another VPN protocol strategy and removes WireGuard phantom devices around its lifecycle,
 * while every strategy call is forwarded to the wrapped instance. Removal runs when the inner
 * strategy reports the Connecting or Disconnected state, through a state-changed callback composed
 * in WithCallbacks. It runs once more on disposal, before the inner strategy is disposed. Each
 * removal is bracketed by start and finish log lines tagged with the stage and the connection id
 * from the shared connection context.
 */
using NLog;
using Calvelix.Service.Features.VpnConnection.Callbacks;
using Calvelix.Service.Features.VpnConnection.Contexts;
using Calvelix.Service.Features.VpnConnection.Models;
using Calvelix.Service.Features.VpnConnection.Protocols;
using Calvelix.Service.PhantomDevices;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.Utilities.Windows.Analytics;


namespace Calvelix.Service.Features.VpnConnection.Wireguard.Protocols;

public class PhantomDevicesRemoveDecorator : IVpnProtocolStrategy
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
    private readonly IVpnProtocolStrategy _innerStrategy;
    private readonly IPhantomDevicesRemover _phantomDevicesRemover;
    private readonly IVpnConnectionContext _context;

    public PhantomDevicesRemoveDecorator(
        IVpnProtocolStrategy innerStrategy,
        IPhantomDevicesRemover phantomDevicesRemover,
        IVpnConnectionContext context)
    {
        _innerStrategy = innerStrategy;
        _phantomDevicesRemover = phantomDevicesRemover;
        _context = context;
    }

    private Guid ConnectionId => _context.ConnectionId;

    public VpnProtocol Protocol => _innerStrategy.Protocol;

    /// <summary>
    /// WithCallbacks must run for the state hooks to take effect. The record copy made with 'with'
    /// keeps every other callback and replaces only the state-changed one with its WithBefore
    /// composition with OnStateChanged.
    /// </summary>
    public void WithCallbacks(ProtocolCallbacks callbacks) =>
        _innerStrategy.WithCallbacks(callbacks with { StateChangedCallback = callbacks.StateChangedCallback.WithBefore(OnStateChanged) });

    public async Task Initialize() => await _innerStrategy.Initialize();

    public async Task Connect() => await _innerStrategy.Connect();

    public async Task Reconnect() => await _innerStrategy.Reconnect();

    public async Task Disconnect() => await _innerStrategy.Disconnect();

    public async ValueTask DisposeAsync()
    {
        // Removal comes before the inner disposal. The stage label 'dispose' tells these log lines
        // apart from the connect and disconnect ones.
        LogStartedRemovingPhantomDevices("dispose");
        await _phantomDevicesRemover.RemoveWireguardPhantomDevices();
        LogFinishedRemovingPhantomDevices("dispose");
        await _innerStrategy.DisposeAsync();
    }

    /// <summary>
    /// Only Connecting and Disconnected trigger work, and every other state falls through the
    /// switch untouched. Each stage is timed as a child of the matching connection or disconnection
    /// transaction. The using block ends that child even when removal throws.
    /// </summary>
    private async Task OnStateChanged(VpnStateChanged stateChanged)
    {
        switch (stateChanged.State)
        {
            case ProtocolVpnState.Connecting:
                using (var _ = _context.ConnectionTransaction.StartChild("remove-wg-phantom-devices-stage"))
                {
                    LogStartedRemovingPhantomDevices("connect");
                    await _phantomDevicesRemover.RemoveWireguardPhantomDevices();
                    LogFinishedRemovingPhantomDevices("connect");
                }

                break;
            case ProtocolVpnState.Disconnected:
                using (var _ = _context.DisconnectionTransaction
                           .StartChild("remove-wg-phantom-devices-stage"))
                {
                    LogStartedRemovingPhantomDevices("disconnect");
                    await _phantomDevicesRemover.RemoveWireguardPhantomDevices();
                    LogFinishedRemovingPhantomDevices("disconnect");
                }

                break;
        }
    }

    private void LogStartedRemovingPhantomDevices(string stage)
    {
        _logger.Info($"Started removing phantom devices on {stage}. " +
                     $"ConnectionId: {ConnectionId}");
    }

    private void LogFinishedRemovingPhantomDevices(string stage)
    {
        _logger.Info($"Finished removing phantom devices on {stage}. " +
                     $"ConnectionId: {ConnectionId}");
    }
}
