/*
 * Runs one OpenVPN connection attempt at a time: subclasses build the entry, and this class writes
 * it to a config file and hands it to the connection manager. Connect and Reconnect both run
 * StartConnecting under the connection lock. That method reports the starting state and 0%, checks
 * the network, regenerates the config, opens a tracing span and calls the manager. Manager events,
 * subscribed in Initialize, are handled under a separate notification lock. Each event is mapped
 * to a protocol state and a percentage that never decreases, and finishes the matching span.
 * DisposeAsync unsubscribes, disposes the spans, clears callbacks and deletes the last config
 * file.
 */
using System;
using System.Threading.Tasks;
using NLog;
using Calvelix.Service.Features.VpnConnection.Contexts;
using Calvelix.Service.Features.VpnConnection.Models;
using Calvelix.Service.Features.VpnConnection.OpenVpn.Managers;
using Calvelix.Service.Features.VpnConnection.OpenVpn.Mappers;
using Calvelix.Service.Features.VpnConnection.Protocols;
using Calvelix.Service.VPN.OpenVPN;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.ServiceContracts.VPN.OpenVPN.Models;
using Calvelix.Utilities;
using Calvelix.Utilities.FileSystem;
using Calvelix.Utilities.Windows.Analytics;
using Calvelix.Vpn;
using static Calvelix.Service.VPN.OpenVPN.ContractMapper;

namespace Calvelix.Service.Features.VpnConnection.OpenVpn.Protocols;

public abstract class OpenVpnProtocolStrategyBase : ProtocolStrategyBase, IVpnProtocolStrategy, IAsyncDisposable
{
    private readonly IVpnConnectionContext _context;
    private readonly IOpenVpnConfig _openVpnConfig;
    private readonly IFileSystemService _fileSystemService;
    private readonly IOpenVpnConnectionManager _openVpnConnectionManager;
    private readonly Common.INetworkChecker _networkChecker;

    /// <summary>
    /// Serializes StartConnecting and Disconnect, so a disconnect waits until an in-progress start
    /// has handed its connection to the manager.
    /// </summary>
    private readonly AsyncLock _connectionLock = new();
    /// <summary>
    /// Event handlers are async void and can overlap, so this lock keeps each event's state and
    /// percentage notifications together and in order.
    /// </summary>
    private readonly AsyncLock _notificationLock = new();

    /// <summary>
    /// Most recently generated connection; its config file is deleted before the next one is
    /// generated and on dispose.
    /// </summary>
    private OpenVpnConnection? _openVpnConnection;

    private IPerformanceTransaction? _connectionSpan;
    private IPerformanceTransaction? _disconnectionSpan;
    /// <summary>
    /// Highest percentage reported since the last reset; lower values are dropped by
    /// NotifyPercentageChanged.
    /// </summary>
    private int _lastPercentageNotified = 0;

    protected OpenVpnProtocolStrategyBase(
        IVpnConnectionContext context,
        IOpenVpnConfig openVpnConfig,
        IFileSystemService fileSystemService,
        IOpenVpnConnectionManager openVpnConnectionManager,
        Common.INetworkChecker networkChecker,
        VpnProtocol protocol)
    {
        _context = context;
        _openVpnConfig = openVpnConfig;
        _fileSystemService = fileSystemService;
        _openVpnConnectionManager = openVpnConnectionManager;
        _networkChecker = networkChecker;
        Protocol = protocol;
    }

    /// <summary>
    /// Called on every connect and reconnect, so each attempt gets a freshly built entry.
    /// </summary>
    protected abstract Task<OpenVpnEntry> CreateOpenVpnEntry();

    public VpnProtocol Protocol { get; }

    public Task Initialize()
    {
        _openVpnConnectionManager.StatusChanged += OnOpenVpnStatusChanged;
        _openVpnConnectionManager.ErrorOccured += OnOpenVpnErrorOccurred;

        return Task.CompletedTask;
    }

    public async Task Connect()
    {
        await StartConnecting();
    }

    public async Task Reconnect()
    {
        await StartConnecting();
    }

    public async Task Disconnect()
    {
        using var _ = await _connectionLock.LockAsync();

        // Started before the manager disconnects and finished when the manager reports the
        // Disconnected state.
        _disconnectionSpan = _context.DisconnectionTransaction.StartChild("disconnect-openvpn-stage");
        await _openVpnConnectionManager.Disconnect();
    }

    public ValueTask DisposeAsync()
    {
        _openVpnConnectionManager.StatusChanged -= OnOpenVpnStatusChanged;
        _openVpnConnectionManager.ErrorOccured -= OnOpenVpnErrorOccurred;

        _connectionSpan?.Dispose();
        _disconnectionSpan?.Dispose();

        ClearCallbacks();

        DeleteCurrentConfig();

        return ValueTask.CompletedTask;
    }

    private async Task<OpenVpnConnection> GenerateNewOpenVpnConfig()
    {
        using var span = _context.ConnectionTransaction.StartChild("prepare-openvpn-config-stage");

        // Removes the previous attempt's file first, so only the newest generated config remains
        // on disk.
        DeleteCurrentConfig();
        var openVpnEntry = await CreateOpenVpnEntry();
        var configPath = await _openVpnConfig.Generate(openVpnEntry);
        var connection = Map(openVpnEntry, configPath);
        _openVpnConnection = connection;

        return connection;
    }

    private async Task StartConnecting()
    {
        using var _ = await _connectionLock.LockAsync();

        // A cancelled ConnectionToken throws OperationCanceledException out of Connect or
        // Reconnect before anything is generated.
        EnsureNotCancelled();
        await NotifyStateChanged(new VpnStateChanged
        {
            State = ProtocolVpnState.StartingConnection
        });
        // Goes through the monotonic guard. If an earlier attempt stopped at 40 without reaching
        // Connected, this 0 is not sent.
        await NotifyPercentageChanged(0);
        EnsureNotCancelled();
        await _networkChecker.CheckNetwork(_context.ConnectionId, NetworkCheckStage.ConnectionIntended,
            _context.ConnectionToken);

        var connection = await GenerateNewOpenVpnConfig();

        // Opened just before the manager connects and finished when a Connected state arrives in
        // OnOpenVpnStatusChanged.
        _connectionSpan = _context.ConnectionTransaction.StartChild("connect-openvpn-stage");
        await _openVpnConnectionManager.Connect(connection);
    }

    private void DeleteCurrentConfig()
    {
        if (_openVpnConnection is not null)
        {
            _fileSystemService.TryDelete(_openVpnConnection.OpenVpnConfigPath);
        }
    }

    private void EnsureNotCancelled() => _context.ConnectionToken.ThrowIfCancellationRequested();

    /// <summary>
    /// Any exception, including cancellation from EnsureNotCancelled, is caught and logged because
    /// an async void handler has no caller to return it to.
    /// </summary>
    private async void OnOpenVpnStatusChanged(object? _, OpenVpnStatusChangedEventArgs e)
    {
        try
        {
            using var __ = await _notificationLock.LockAsync();
            
            var protocolState = MapState(e.Status.State);
            // Only progress states check cancellation, so Disconnecting and Disconnected are still
            // reported after the token is cancelled.
            if (protocolState is ProtocolVpnState.Connecting or ProtocolVpnState.Connected
                or ProtocolVpnState.TestingConnection)
            {
                EnsureNotCancelled();
            }

            FinishPerformanceTransactions(protocolState);

            // The percentage comes from the raw OpenVPN state, which is finer than the mapped
            // protocol state.
            var percentage = GetConnectionPercentage(e.Status.State);
            await NotifyStateChanged(new VpnStateChanged
            {
                State = protocolState,
            });
            await NotifyPercentageChanged(percentage);
            
            if (protocolState == ProtocolVpnState.Connected)
            {
                // Without this reset, the stored 100 would suppress the next attempt's progress
                // values from 20 up to 95.
                _lastPercentageNotified = 0; // Reset for next connection
            }
        }
        catch (Exception ex)
        {
            _logger.Error(ex, "Failed to notify about OpenVPN status change");
        }
    }

    private async Task NotifyPercentageChanged(int percentage)
    {
        // Equal values pass and lower ones are dropped. For example, after 40 a report of 30 is
        // skipped, and a Disconnected report of 0 is skipped unless the stored value is already 0.
        if (_lastPercentageNotified > percentage)
        {
            return;
        }
        _lastPercentageNotified = percentage;
        await base.NotifyPercentageChanged(percentage);
    }

    /// <summary>
    /// Only Connected and Disconnected close a span; every other state leaves both spans open.
    /// </summary>
    private void FinishPerformanceTransactions(ProtocolVpnState state)
    {
        switch (state)
        {
            case ProtocolVpnState.Connected:
                _connectionSpan?.Finish();
                break;
            case ProtocolVpnState.Disconnected:
                _disconnectionSpan?.Finish();
                break;
        }
    }

    private async void OnOpenVpnErrorOccurred(object? _, OpenVpnErrorOccuredEventArgs e)
    {
        try
        {
            using var __ = await _notificationLock.LockAsync();

            // The OpenVPN error type is translated to a shared error code, while the message is
            // passed through unchanged.
            var error = new VpnProtocolErrorOccured
            {
                ErrorCode = OpenVpnErrorMapper.ToVpnErrorCode(e.Error.ErrorType),
                ErrorMessage = e.Error.ErrorMessage,
                Protocol = Protocol
            };

            await NotifyErrorOccured(error);
        }
        catch (Exception exception)
        {
            _logger.Error(exception, "Failed to notify about OpenVPN error");
        }
    }

    private static ProtocolVpnState MapState(OpenVpnState state)
    {
        // Unlisted states such as StartingConnection, Authenticating, CreatingTunnel and
        // ConfiguringTunnel all collapse to Connecting.
        return state switch
        {
            OpenVpnState.Connected => ProtocolVpnState.Connected,
            OpenVpnState.Disconnected => ProtocolVpnState.Disconnected,
            OpenVpnState.Disconnecting => ProtocolVpnState.Disconnecting,
            OpenVpnState.TestingConnection => ProtocolVpnState.TestingConnection,
            _ => ProtocolVpnState.Connecting
        };
    }
    
    /// <summary>
    /// Fixed progress points per state. The default returns 100, so an unlisted state reports full
    /// progress.
    /// </summary>
    private static int GetConnectionPercentage(OpenVpnState state)
    {
        switch (state)
        {
            case OpenVpnState.Disconnected:
            case OpenVpnState.Disconnecting:
                return 0;
            case OpenVpnState.StartingConnection:
                return 20;
            case OpenVpnState.Authenticating:
                return 30;
            case OpenVpnState.CreatingTunnel:
                return 40;
            case OpenVpnState.ConfiguringTunnel:
                return 70;
            case OpenVpnState.TestingConnection:
                return 95;
            case OpenVpnState.Connected:
                return 100;
            default:
                return 100;
        }
    }

    private static readonly NLog.ILogger _logger = LogManager.GetCurrentClassLogger();
}
