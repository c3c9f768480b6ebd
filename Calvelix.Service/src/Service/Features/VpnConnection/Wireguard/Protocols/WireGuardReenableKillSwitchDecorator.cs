/*
 * Wraps another VPN protocol strategy, passing Protocol, Connect, Initialize, Reconnect,
 * Disconnect and DisposeAsync straight through to it. The one added behavior is in the
 * state-changed callback. When the inner protocol reports TestingConnection, this class re-enables
 * the internet kill switch for that protocol, then runs a network check. That only happens if
 * internet kill is already enabled. WithCallbacks must be called for this hook to be installed.
 */
using NLog;
using Calvelix.Service.Features.KillSwitch;
using Calvelix.Service.Features.VpnConnection.Callbacks;
using Calvelix.Service.Features.VpnConnection.Common;
using Calvelix.Service.Features.VpnConnection.Contexts;
using Calvelix.Service.Features.VpnConnection.Models;
using Calvelix.Service.Features.VpnConnection.Protocols;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.Utilities.Windows.Analytics;

namespace Calvelix.Service.Features.VpnConnection.Wireguard.Protocols;

public class WireGuardReenableKillSwitchDecorator : IVpnProtocolStrategy, IAsyncDisposable
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
    private readonly IKillSwitch _killSwitch;
    private readonly IVpnConnectionContext _context;
    private readonly IVpnProtocolStrategy _innerProtocol;
    private readonly INetworkChecker _networkChecker;

    public WireGuardReenableKillSwitchDecorator(
        IVpnProtocolStrategy innerProtocol,
        IKillSwitch killSwitch,
        IVpnConnectionContext context,
        INetworkChecker networkChecker)
    {
        _innerProtocol = innerProtocol;
        _killSwitch = killSwitch;
        _context = context;
        _networkChecker = networkChecker;
    }

    public VpnProtocol Protocol => _innerProtocol.Protocol;

    /// <summary>
    /// The record copy replaces only StateChangedCallback and leaves the caller's other callbacks
    /// unchanged.
    /// </summary>
    public void WithCallbacks(ProtocolCallbacks callbacks) =>
        _innerProtocol.WithCallbacks(callbacks with
        {
            StateChangedCallback = callbacks.StateChangedCallback.WithBefore(OnStateChanged),
        });

    public async Task Connect() =>
        await _innerProtocol.Connect();

    public async Task Initialize() =>
        await _innerProtocol.Initialize();

    public async Task Reconnect() =>
        await _innerProtocol.Reconnect();

    public async Task Disconnect() =>
        await _innerProtocol.Disconnect();

    public async ValueTask DisposeAsync() =>
        await _innerProtocol.DisposeAsync();

    private async Task OnStateChanged(VpnStateChanged stateChanged)
    {
        // Every other state is ignored, so the kill switch is re-enabled only at
        // TestingConnection.
        if (stateChanged.State == ProtocolVpnState.TestingConnection)
        {
            await ReenableKillSwitch();
        }
    }

    private async Task ReenableKillSwitch()
    {
        // When internet kill is off, nothing is enabled and no network check runs.
        if (!_killSwitch.IsInternetKillEnabled())
        {
            return;
        }

        // The child span is disposed when the method ends, so it covers both the enabling and the
        // network check.
        using var _ = _context.ConnectionTransaction.StartChild("reenable-kill-switch-stage");
        _logger.Info($"Started reenabling kill switch on connect. ConnectionId: {_context.ConnectionId}");

        await _killSwitch.EnableInternetKill(_innerProtocol.Protocol);

        _logger.Info($"Finished reenabling kill switch on connect. ConnectionId: {_context.ConnectionId}");
        // This runs only after EnableInternetKill completes, and it is tagged with the
        // KillSwitchEnabled stage.
        await _networkChecker.CheckNetwork(_context.ConnectionId, NetworkCheckStage.KillSwitchEnabled, _context.ConnectionToken);
    }
}
