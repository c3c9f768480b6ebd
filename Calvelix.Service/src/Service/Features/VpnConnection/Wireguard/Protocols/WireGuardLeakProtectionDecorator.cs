/*
 * Wraps another VPN protocol strategy and switches leak protection off and on as the wrapped
 * WireGuard connection moves through its states, forwarding every strategy call unchanged. A
 * state-changed callback composed in WithCallbacks disables protection on Connecting, enables it
 * on TestingConnection and disables it again on Disconnecting. Disposal disables it once more
 * before disposing the inner strategy. While enabling, the leak protector is handed callbacks that
 * run network checks after its DHCP and WFP stages. The shared connection context supplies the
 * connection id for logs, the transactions that time each stage and the cancellation token.
 */
using NLog;
using Calvelix.Service.Features.LeakProtection.Callbacks;
using LeakProtectorCallback = Calvelix.Service.Features.LeakProtection.Callbacks.LeakProtectorCallback;
using Calvelix.Service.Features.LeakProtection.Protectors;
using Calvelix.Service.Features.VpnConnection.Callbacks;
using Calvelix.Service.Features.VpnConnection.Contexts;
using Calvelix.Service.Features.VpnConnection.Exceptions;
using Calvelix.Service.Features.VpnConnection.Models;
using Calvelix.Service.Features.VpnConnection.Protocols;
using Calvelix.Service.VPN.Wireguard.Configuration;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.Utilities.Windows.Analytics;
using Calvelix.Service.Features.VpnConnection.Common;


namespace Calvelix.Service.Features.VpnConnection.Wireguard.Protocols;

public class WireGuardLeakProtectionDecorator : IVpnProtocolStrategy
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
    private readonly IVpnProtocolStrategy _innerStrategy;
    private readonly ILeakProtector _leakProtector;
    private readonly IWireGuardConfiguration _configuration;
    private readonly IVpnConnectionContext _context;
    private readonly INetworkChecker _networkChecker;

    public WireGuardLeakProtectionDecorator(
        IVpnProtocolStrategy innerStrategy,
        ILeakProtector leakProtector,
        IWireGuardConfiguration configuration,
        IVpnConnectionContext context,
        INetworkChecker networkChecker)
    {
        _innerStrategy = innerStrategy;
        _context = context;
        _leakProtector = leakProtector;
        _configuration = configuration;
        _networkChecker = networkChecker;
    }

    private Guid ConnectionId => _context.ConnectionId;

    public VpnProtocol Protocol => _innerStrategy.Protocol;

    /// <summary>
    /// Without this call OnStateChanged never runs. The 'with' copy keeps the other callbacks and
    /// replaces only the state-changed one.
    /// </summary>
    public void WithCallbacks(ProtocolCallbacks callbacks) =>
        _innerStrategy.WithCallbacks(callbacks with { StateChangedCallback = callbacks.StateChangedCallback.WithBefore(OnStateChanged) });

    public async Task Initialize() => await _innerStrategy.Initialize();

    public async Task Connect() => await _innerStrategy.Connect();

    public async Task Reconnect() => await _innerStrategy.Reconnect();

    public async Task Disconnect() => await _innerStrategy.Disconnect();

    /// <summary>
    /// TryDisableLeakProtection catches and logs failures, so the inner strategy is still disposed
    /// when disabling fails.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        LogStartedDisablingLeakProtection("dispose");
        await TryDisableLeakProtection();
        LogFinishedDisablingLeakProtection("dispose");
        await _innerStrategy.DisposeAsync();
    }

    private async Task OnStateChanged(VpnStateChanged stateChanged)
    {
        switch (stateChanged.State)
        {
            // On Connecting the disable call has no catch around it, so its exception leaves the
            // callback. The Disconnecting case below uses TryDisableLeakProtection instead.
            case ProtocolVpnState.Connecting:
                using (var _ = _context.ConnectionTransaction.StartChild("disable-leak-protect-stage"))
                {
                    LogStartedDisablingLeakProtection("connect");
                    await _leakProtector.DisableCalvelixLeakProtection();
                    LogFinishedDisablingLeakProtection("connect");
                }

                break;
            // TestingConnection is the point where protection is switched on. A failure comes back
            // from EnableLeakProtection either as a VpnConnectionException or as a cancellation.
            case ProtocolVpnState.TestingConnection:
                await EnableLeakProtection();
                break;
            case ProtocolVpnState.Disconnecting:
                using (var _ = _context.DisconnectionTransaction.StartChild("disable-leak-protect-stage"))
                {
                    LogStartedDisablingLeakProtection("disconnect");
                    await TryDisableLeakProtection();
                    LogFinishedDisablingLeakProtection("disconnect");
                }

                break;
        }
    }

    private async Task TryDisableLeakProtection()
    {
        try
        {
            await _leakProtector.DisableCalvelixLeakProtection();
        }
        catch (Exception ex)
        {
            _logger.Error(ex, $"Failed to disable calvelix leak protection. ConnectionId: {ConnectionId}");
        }
    }

    private async Task EnableLeakProtection()
    {
        try
        {
            // The configuration and its location may each be null, which leaves the IP null. It is
            // then logged as 'NULL' and passed to the protector as null.
            var location = _configuration.WireguardConfig?.Location;
            var configuredLocationIp = location?.IpAddress;
            using (_context.ConnectionTransaction.StartChild("enable-leak-protect-stage"))
            {
                LogStartedEnablingLeakProtection("connect");
                _logger.Info($"leak protection ip address: '{configuredLocationIp ?? "NULL"}'");
                await _leakProtector.EnableCalvelixLeakProtection(_innerStrategy.Protocol, configuredLocationIp, null, LeakProtectorCallbacks(), _context.ConnectionToken);
                LogFinishedEnablingLeakProtection("connect");
            }
        }
        catch (OperationCanceledException)
        {
            throw;
        }
        catch (Exception e)
        {
            // Any other failure becomes a FailedToActivateLeakProtection error carrying only the
            // original message. The exception object itself is not passed on.
            throw new VpnConnectionException(VpnErrorCode.FailedToActivateLeakProtection, e.Message);
        }
    }

    /// <summary>
    /// A fresh callbacks object is built for each enable call, pointing at the two network-check
    /// methods below.
    /// </summary>
    private LeakProtectorCallbacks LeakProtectorCallbacks() => new()
    {
        AfterDhcpProtectionAppliedCallback = new LeakProtectorCallback(AfterDhcpProtectionApplied),
        AfterWfpProtectionAppliedCallback = new LeakProtectorCallback(AfterWfpProtectionApplied)
    };

    /// <summary>
    /// Each check reports its own stage, so results after DHCP protection and after WFP protection
    /// can be told apart. Both checks receive the connection token.
    /// </summary>
    private async Task AfterDhcpProtectionApplied()
        => await _networkChecker.CheckNetwork(ConnectionId, NetworkCheckStage.DhcpLeakProtectionEnabled, _context.ConnectionToken);

    private async Task AfterWfpProtectionApplied()
        => await _networkChecker.CheckNetwork(ConnectionId, NetworkCheckStage.WfpLeakProtectionEnabled, _context.ConnectionToken);

    private void LogStartedEnablingLeakProtection(string stage)
    {
        _logger.Info($"Started enabling leak protection on {stage}. " +
                     $"ConnectionId: {ConnectionId}");
    }

    private void LogFinishedEnablingLeakProtection(string stage)
    {
        _logger.Info($"Finished enabling leak protection on {stage}. " +
                     $"ConnectionId: {ConnectionId}");
    }

    private void LogStartedDisablingLeakProtection(string stage)
    {
        _logger.Info($"Started disabling leak protection on {stage}. " +
                     $"ConnectionId: {ConnectionId}");
    }

    private void LogFinishedDisablingLeakProtection(string stage)
    {
        _logger.Info($"Finished disabling leak protection on {stage}. " +
                     $"ConnectionId: {ConnectionId}");
    }
}
