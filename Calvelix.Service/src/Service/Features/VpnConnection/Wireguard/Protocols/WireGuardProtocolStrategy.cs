/*
 * Runs a WireGuard VPN connection through fixed stages. Initialize builds a configuration and
 * stores it in the shared configuration object. Connect or Reconnect then saves that
 * configuration, prepares and starts the WireGuard service, waits for the network adapter and
 * checks connectivity, reporting state and percentage as it goes. Disconnect removes the service,
 * and DisposeAsync clears callbacks and deletes the saved configuration. Connect, Reconnect and
 * Disconnect share one async lock, and between connect stages the context's connection token is
 * checked so that cancellation ends the sequence with an OperationCanceledException.
 */
using System.Diagnostics.CodeAnalysis;
using Calvelix.Service.Features.VpnConnection.Common;
using Calvelix.Service.Features.VpnConnection.Contexts;
using Calvelix.Service.Features.VpnConnection.Exceptions;
using Calvelix.Service.Features.VpnConnection.Models;
using Calvelix.Service.Features.VpnConnection.Protocols;
using Calvelix.Infrastructure.Networking.NetworkPing;
using Calvelix.Infrastructure.Networking.NetworkPing.Models;
using Calvelix.Infrastructure.Networking.NetworkPing.Options;
using Calvelix.Service.VPN.Wireguard;
using Calvelix.Service.VPN.Wireguard.Configuration;
using Calvelix.Service.VPN.Wireguard.Options;
using Calvelix.Service.VPN.Wireguard.Service;
using Calvelix.ServiceContracts.VPN.Errors;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.ServiceContracts.VPN.Wireguard;
using Calvelix.Utilities;
using Calvelix.Service.Features.VpnConnection.Wireguard.Configuration;
using Calvelix.Service.Common.Exceptions;

namespace Calvelix.Service.Features.VpnConnection.Wireguard.Protocols;

public class WireGuardProtocolStrategy : ProtocolStrategyBase, IVpnProtocolStrategy, IAsyncDisposable
{
    private readonly IWireguardConfigurator _configurator;
    private readonly IWireGuardConfiguration _configuration;
    private readonly IVpnConnectionContext _context;
    private readonly IWireGuardConfigLogger _configLogger;
    private readonly IWireguardConnectionDetector _connectionDetector;
    private readonly IWireguardService _wireguardService;
    private readonly INetworkPinger _networkPing;
    private readonly IHttpPinger _httpPinger;
    private readonly INetworkChecker _networkChecker;
    private readonly WireguardConnectionOptions _connectionOptions;
    private readonly NetworkPingWithRetriesOptions _pingOptions;
    private readonly WireguardOptions _options;
        /// <summary>
        /// Held for the whole connect sequence and for Disconnect, so a Disconnect issued
        /// mid-connect waits until that connect completes or throws.
        /// </summary>
        private readonly AsyncLock _connectionLock = new();

    public WireGuardProtocolStrategy(
        IWireguardConnectionDetector connectionDetector,
        IWireguardService wireguardService,
        IWireguardConfigurator configurator,
        IWireGuardConfiguration configuration,
        INetworkPinger networkPing,
        IHttpPinger httpPinger,
        IVpnConnectionContext context,
        IWireGuardConfigLogger configLogger,
        INetworkChecker networkChecker,
        WireguardOptions options,
        WireguardConnectionOptions connectionOptions)
    {
        _connectionDetector = connectionDetector;
        _configuration = configuration;
        _context = context;
        _configLogger = configLogger;
        _wireguardService = wireguardService;
        _networkPing = networkPing;
        _httpPinger = httpPinger;
        _connectionOptions = connectionOptions;
        _configurator = configurator;
        _options = options;
        _networkChecker = networkChecker;
        // The ping retries, hosts and timeouts are read from the options once, here, and reused
        // for every connectivity check.
        _pingOptions = new NetworkPingWithRetriesOptions
        {
            PingRetries = options.PingRetries,
            PingHosts = options.PingHosts,
            PingTimeouts = options.PingTimeouts
        };
    }

    public VpnProtocol Protocol => VpnProtocol.WireGuard;

    public async Task Initialize()
    {
        using (_context.ConnectionTransaction.StartChild("build-wg-config-stage"))
        {
            // Builds the configuration for the configured location, DNS hosts and user inside its
            // own span. The result is kept in the shared configuration object, which Connect later
            // saves.
            var wireguardConfig = await _configurator.Build(_connectionOptions.Location, _connectionOptions.DnsHosts, _connectionOptions.UserId, _context.ConnectionToken);

            _configuration.SetConfiguration(wireguardConfig);
        }

    }

    public async Task Connect()
    {
        // Connect uses AddAndStart with false, while Reconnect uses AddIfMissingAndStart with
        // true. Everything else in the sequence is the same.
        await Connect(c => 
            _wireguardService.AddAndStart(c.ConfigPath,
                false,
                _connectionOptions.IsPostQuantumSecureEnabled,
                _context.ConnectionToken));
    }

    public async Task Reconnect()
    {
        await Connect(c => 
            _wireguardService.AddIfMissingAndStart(c.ConfigPath,
                true,
                _connectionOptions.IsPostQuantumSecureEnabled,
                _context.ConnectionToken));
    }

    /// <summary>
    /// Shared connect sequence. prepareService runs only after SaveConfiguration, so the ConfigPath
    /// it reads refers to the file just written. Progress is reported at 0, 30, 50, 75, 90 and 100
    /// percent. Network checks run before saving, after the service starts and after the adapter
    /// appears.
    /// </summary>
    private async Task Connect(Func<IWireGuardConfiguration, Task> prepareService)
    {
        using var _ = await _connectionLock.LockAsync();
        EnsureNotCancelled();

        await NotifyPercentageChanged(0);

        await NotifyStateChanged(new VpnStateChanged { State = ProtocolVpnState.StartingConnection });
        EnsureNotCancelled();
        await CheckNetwork(NetworkCheckStage.ConnectionIntended);

        using (_context.ConnectionTransaction.StartChild("create-wg-config-stage"))
        {
            await _configuration.SaveConfiguration(_context.ConnectionToken);
        }

        // Logs the saved file after it exists and before the service is prepared from it.
        await _configLogger.TryLogConfig(_configuration.ConfigPath, _context.ConnectionToken);
        EnsureNotCancelled();

        await NotifyStateChanged(new VpnStateChanged { State = ProtocolVpnState.Connecting });

        EnsureNotCancelled();

        using (_context.ConnectionTransaction.StartChild("prepare-wg-service-stage"))
        {
            await prepareService(_configuration);
        }
        EnsureNotCancelled();

        await NotifyPercentageChanged(30);

        using (_context.ConnectionTransaction.StartChild("start-wg-service-stage"))
        {
            // Runs after prepareService, so the service starts with the tunnel configuration
            // already supplied.
            await _wireguardService.StartServiceIfNotRunning(_context.ConnectionToken);
        }
        EnsureNotCancelled();

        await NotifyPercentageChanged(50);
        await CheckNetwork(NetworkCheckStage.WireguardServiceStarted);

        using (_context.ConnectionTransaction.StartChild("detect-wg-adapter-stage"))
        {
            await EnsureWireguardAdapterCreated();
        }
        EnsureNotCancelled();

        await NotifyPercentageChanged(75);
        await CheckNetwork(NetworkCheckStage.WireguardAdapterCreated);

        await NotifyStateChanged(new VpnStateChanged { State = ProtocolVpnState.TestingConnection });

        EnsureNotCancelled();
        await NotifyPercentageChanged(90);

        using (_context.ConnectionTransaction.StartChild("check-wg-ping-stage"))
        {
            // This is the last gate. If it throws, the Connected state and 100 percent are never
            // reported.
            await EnsurePingSuccessful();
        }

        await NotifyStateChanged(new VpnStateChanged { State = ProtocolVpnState.Connected });

        await NotifyPercentageChanged(100);
    }

    /// <summary>
    /// Tags each check with the connection id and the stage, so the three calls in Connect can be
    /// told apart.
    /// </summary>
    private async Task CheckNetwork(NetworkCheckStage stage)
    {
        await _networkChecker.CheckNetwork(_context.ConnectionId, stage, _context.ConnectionToken);
    }

    /// <summary>
    /// Tries the lower-level ping first, with its retries, and returns as soon as it succeeds. Only
    /// if that fails does it try HTTP pings to HttpPingHosts. For example, if every ICMP retry
    /// times out but one HTTP host answers, the connection still counts as working.
    /// </summary>
    private async Task EnsurePingSuccessful()
    {
        var pingResult = await _networkPing.PingMultipleWithRetriesAsync(_pingOptions, _context.ConnectionToken);

        EnsureNotCancelled();

        if (pingResult.IsSuccess) return;

        // Fallback to HTTP ping if lower level ping fails.
        var httpPingResult = await _httpPinger.PingMultipleAsync(_options.HttpPingHosts, _context.ConnectionToken);
        
        EnsureNotCancelled();

        if (httpPingResult.IsFailed)
        {
            // Carries the first error message and exception from the HTTP ping result into the
            // thrown VpnConnectionException.
            var message = httpPingResult.GetFirstErrorMessageOrEmpty();
            var exception = httpPingResult.GetFirstExceptionOrNull();

            throw new VpnConnectionException(VpnErrors.Wireguard.PingAfterConnectionFailed, message, exception);
        }
    }

    /// <summary>
    /// Waits for the detector to report the adapter. Any failed result becomes
    /// NetworkAdapterNotFound, and the result's own error details are not passed on.
    /// </summary>
    private async Task EnsureWireguardAdapterCreated()
    {
        var networkAdapterResult = await _connectionDetector.WaitForNetworkAdapter(_context.ConnectionToken);

        EnsureNotCancelled();
        if (networkAdapterResult.IsFailed)
        {
            throw new VpnConnectionException(VpnErrors.Wireguard.NetworkAdapterNotFound, "Missing wireguard adapter");
        }
    }

    /// <summary>
    /// Unlike Connect, never checks the connection token, and it records its span under the
    /// disconnection transaction rather than the connection one.
    /// </summary>
    public async Task Disconnect()
    {
        using var _ = await _connectionLock.LockAsync();

        await NotifyStateChanged(new VpnStateChanged { State = ProtocolVpnState.Disconnecting });

        using (_context.DisconnectionTransaction.StartChild("remove-wg-service-stage"))
        {
            await _wireguardService.Remove();
        }

        await NotifyStateChanged(new VpnStateChanged { State = ProtocolVpnState.Disconnected });
    }

    /// <summary>
    /// Completes synchronously and does not take the connection lock. It also does not call Remove,
    /// so the service is only removed through Disconnect.
    /// </summary>
    public ValueTask DisposeAsync()
    {
        ClearCallbacks();

        _configuration.DeleteConfiguration();

        return ValueTask.CompletedTask;
    }

    /// <summary>
    /// Throws OperationCanceledException once the context's connection token is cancelled. Calls
    /// are placed after each awaited stage so that the next stage never starts after cancellation.
    /// </summary>
    private void EnsureNotCancelled()
    {
        _context.ConnectionToken.ThrowIfCancellationRequested();
    }
}
