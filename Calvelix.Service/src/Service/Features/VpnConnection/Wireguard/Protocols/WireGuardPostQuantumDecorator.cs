/*
 * Starts and stops a WireGuard status checker around the wrapped VPN protocol strategy and
 * forwards all other calls unchanged. Connect and Reconnect start the checker before the inner
 * call. Disconnect and disposal stop it before the inner call. Callbacks pass through without any
 * added hook.
 */
using NLog;
using Calvelix.Service.Features.VpnConnection.Callbacks;
using Calvelix.Service.Features.VpnConnection.Contexts;
using Calvelix.Service.Features.VpnConnection.Protocols;
using Calvelix.Service.VPN.Wireguard;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.Utilities;


namespace Calvelix.Service.Features.VpnConnection.Wireguard.Protocols;

/// <summary>
/// Enables post-quantum security status checking on top of the WireGuard connection.
/// </summary>
public class WireGuardPostQuantumDecorator : IVpnProtocolStrategy
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
    private readonly IVpnProtocolStrategy _innerStrategy;
    private readonly IWireguardStatusChecker _statusChecker;
    private readonly IVpnConnectionContext _context;

    public WireGuardPostQuantumDecorator(
        IVpnProtocolStrategy innerStrategy,
        IWireguardStatusChecker statusChecker,
        IVpnConnectionContext context)
    {
        _innerStrategy = innerStrategy;
        _statusChecker = statusChecker;
        _context = context;
    }

    private Guid ConnectionId => _context.ConnectionId;

    public async ValueTask DisposeAsync()
    {
        // The stop line is logged before stopping is awaited, so it marks the request and not the
        // completion.
        LogPqsCheckerStopped("dispose");
        await StopStatusChecker();
        await _innerStrategy.DisposeAsync();
    }

    public VpnProtocol Protocol => _innerStrategy.Protocol;

    public void WithCallbacks(ProtocolCallbacks callbacks) =>
        _innerStrategy.WithCallbacks(callbacks);

    public Task Initialize() =>
        _innerStrategy.Initialize();

    /// <summary>
    /// The checker is started first and is not awaited, so Connect's duration and errors come only
    /// from the inner strategy.
    /// </summary>
    public async Task Connect()
    {
        LogPqsCheckerStarted("connect");
        StartStatusChecker();
        await _innerStrategy.Connect();
    }

    public async Task Reconnect()
    {
        LogPqsCheckerStarted("reconnect");
        StartStatusChecker();
        await _innerStrategy.Reconnect();
    }

    public async Task Disconnect()
    {
        LogPqsCheckerStopped("disconnect");
        await StopStatusChecker();
        await _innerStrategy.Disconnect();
    }

    /// <summary>
    /// Forget drops the returned task, so this method returns at once. The checker's lifetime rests
    /// on Stop and on the connection token it receives.
    /// </summary>
    private void StartStatusChecker() =>
        _statusChecker.Start(_context.ConnectionToken).Forget();

    private void LogPqsCheckerStarted(string stage)
    {
        _logger.Info($"Started pqs checker on {stage}. ConnectionId: {ConnectionId}");
    }

    private void LogPqsCheckerStopped(string stage)
    {
        _logger.Info($"Stopped pqs checker on {stage}. ConnectionId: {ConnectionId}");
    }

    /// <summary>
    /// Stop is awaited, so Disconnect and disposal reach the inner strategy only after Stop's task
    /// completes.
    /// </summary>
    private async Task StopStatusChecker() =>
        await _statusChecker.Stop();
}
