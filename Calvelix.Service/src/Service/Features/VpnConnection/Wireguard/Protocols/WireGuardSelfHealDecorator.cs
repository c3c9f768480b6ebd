/*
 * Wraps another VPN protocol strategy and adds WireGuard self-heal on top of it. When the wrapped
 * connection reports Connected, the wrapper subscribes itself to network and key events and resets
 * the recovery source. Network checks, and network changes when a feature flag is on, start a
 * background recovery: the recovery source picks a strategy for the configured location, and the
 * inner strategy reconnects with it. The chosen recovery is held so that the StartingConnection
 * state of that reconnect can apply its protocol settings; it is cleared afterwards. Connect
 * failures caused by expired keys trigger a key check and refresh before the error is rethrown.
 */
using Calvelix.Messaging;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.ServiceContracts.VpnConnection.Models;
using Calvelix.Service.Features.VpnConnection.Callbacks;
using Calvelix.Service.Features.VpnConnection.Contexts;
using Calvelix.Service.Features.VpnConnection.Events;
using Calvelix.Service.Features.VpnConnection.Models;
using Calvelix.Service.Features.VpnConnection.Models.Mappers;
using Calvelix.Service.Features.VpnConnection.Protocols;
using Calvelix.Service.Features.VpnConnection.Wireguard.Authentication;
using Calvelix.Service.Features.VpnConnection.Wireguard.Events;
using Calvelix.Service.Features.VpnConnection.Wireguard.Recovery;
using Calvelix.Service.VPN.Wireguard.Configuration;
using Calvelix.Service.Features.FeaturesAvailability.Queries;
using MediatR;
using Calvelix.Utilities;
using Calvelix.Utilities.Tasks;

namespace Calvelix.Service.Features.VpnConnection.Wireguard.Protocols;

/// <summary>
/// The IHandle handlers only receive events after Subscribe, which runs when the inner strategy
/// reports Connected; Disconnect and DisposeAsync remove them again.
/// </summary>
public class WireGuardSelfHealDecorator :
    IVpnProtocolStrategy,
    IAsyncDisposable,
    IHandle<VpnConnectionNetworkChecked>,
    IHandle<VpnConnectionNetworkChanged>,
    IHandle<WireguardKeysGenerationFailed>
{
    private readonly IVpnProtocolStrategy _innerStrategy;
    private readonly IVpnConnectionContext _context;
    private readonly IEventAggregator _eventAggregator;
    private readonly IWireGuardRecoverySource _recoverySource;
    private readonly IMediator _mediator;
    private readonly IWireguardKeys _wireguardKeys;
    private readonly IWireGuardConfiguration _configuration;
    private readonly ITaskStarter _taskStarter;
    /// <summary>
    /// Lets only one recovery run at a time: a caller that finds it already true returns without
    /// starting another.
    /// </summary>
    private readonly AtomicValue<bool> _isRecovering = new();
    /// <summary>
    /// Recovery of the reconnect in progress, or EmptyRecovery when none is running; read by
    /// OnStateChanged when a connection starts.
    /// </summary>
    private IProtocolRecovery _currentRecovery;

    public WireGuardSelfHealDecorator(
        IVpnProtocolStrategy innerStrategy,
        IVpnConnectionContext context,
        IEventAggregator eventAggregator,
        IWireGuardRecoverySource recoverySource,
        IMediator mediator,
        IWireguardKeys wireguardKeys,
        IWireGuardConfiguration configuration,
        ITaskStarter taskStarter)
    {
        _innerStrategy = innerStrategy;
        _context = context;
        _recoverySource = recoverySource;
        _mediator = mediator;
        _wireguardKeys = wireguardKeys;
        _configuration = configuration;
        _taskStarter = taskStarter;
        _eventAggregator = eventAggregator;
        _currentRecovery = EmptyRecovery.Value;
    }

    public async Task HandleAsync(
        VpnConnectionNetworkChanged message,
        CancellationToken cancellationToken)
    {
        // The event payload is not used; the flag is checked before any recovery, and the recovery
        // runs with Unknown availability.
        var isFeatureEnabled = await IsSelfHealOnNetworkAddressChangedFeatureEnabled();

        if (!isFeatureEnabled)
        {
            return;
        }

        // Run in the background so the event handler returns without waiting for the reconnect to
        // finish.
        _taskStarter.Forget(async () =>
        {
            await RecoverIfNeeded(NetworkAvailability.Unknown);
        });
    }

    public Task HandleAsync(
        VpnConnectionNetworkChecked message, 
        CancellationToken cancellationToken)
    {
        // Maps the check result to availability, which the recovery source uses to choose a
        // strategy.
        var networkAvailability = message.IsAvailable
            ? NetworkAvailability.Available
            : NetworkAvailability.Unavailable;
        
        _taskStarter.Forget(async () =>
        {
            await RecoverIfNeeded(networkAvailability);
        });

        return Task.CompletedTask;
    }
    
    public async Task HandleAsync(
        WireguardKeysGenerationFailed message,
        CancellationToken cancellationToken)
    {
        // Goes through Disconnect, so the handlers are unsubscribed as well as the inner
        // connection closed.
        await Disconnect();
    }

    public VpnProtocol Protocol => _innerStrategy.Protocol;

    public void WithCallbacks(ProtocolCallbacks callbacks)
    {
        // The with-copy replaces only the state callback, so all other callbacks reach the inner
        // strategy unchanged, and the original state callback becomes the next step of
        // OnStateChanged.
        _innerStrategy.WithCallbacks(callbacks with
        {
            StateChangedCallback = stateChanged => OnStateChanged(stateChanged, callbacks.StateChangedCallback)
        });
    }

    public Task Initialize() => _innerStrategy.Initialize();

    public async Task Connect()
    {
        try
        {
            await _innerStrategy.Connect();
        }
        catch (Exception ex)
        {
            // Only expired-key errors try to refresh keys; the exception is rethrown in every
            // case, so the caller still sees the failure.
            if (ex.ToVpnConnectionErrorCode() == VpnConnectionErrorCode.WireguardKeysExpired)
            {
                await TryRecoverKeys();
            }

            throw;
        }
    }

    public async Task Reconnect()
    {
        await _innerStrategy.Reconnect();
    }

    public async Task Disconnect()
    {
        // Unsubscribing first keeps network events that arrive during the disconnect from starting
        // a self-heal.
        Unsubscribe();
        await _innerStrategy.Disconnect();
    }

    public async ValueTask DisposeAsync()
    {
        Unsubscribe();

        await _innerStrategy.DisposeAsync();
    }

    private async Task RecoverIfNeeded(NetworkAvailability networkAvailability)
    {
        // Without a location the recovery source cannot be asked, so self-heal is skipped before
        // the recovering flag is taken.
        if (_configuration.WireguardConfig?.Location is not { } location)
        {
            _logger.Warn("Skipping WG selfheal due to missing location in config");
            return;
        }

        // Claims the flag; the finally block below releases it on every exit path after this
        // point.
        if (!_isRecovering.UpdateIfDifferent(true))
        {
            return;
        }

        try
        {
            // A cancelled connection throws here; the exception is logged below and the finally
            // block still resets the state.
            _context.ConnectionToken.ThrowIfCancellationRequested();

            var recoveryStrategy = await _recoverySource.GetNextRecoveryStrategy(
                location,
                networkAvailability,
                _context.ConnectionToken);

            // No strategy means nothing to try this time; a warning is logged only when the
            // network was not reported available.
            if (recoveryStrategy is null)
            {
                LogNoStrategyFoundIfNeeded(networkAvailability);
                return;
            }

            await ReconnectWithRecoveryStrategy(recoveryStrategy);
        }
        catch (Exception ex)
        {
            _logger.Error(
                ex,
                "Failed to start connection recovery");
        }
        finally
        {
            // Clears the recovery before the flag is released, so a later StartingConnection
            // outside self-heal applies EmptyRecovery.
            _currentRecovery = EmptyRecovery.Value;
            _isRecovering.UpdateIfDifferent(false);
        }
    }

    private async Task ReconnectWithRecoveryStrategy(IProtocolRecovery recoveryStrategy)
    {
        _context.ConnectionToken.ThrowIfCancellationRequested();

        // Marks the coming reconnect as a self-heal reconnect on the shared connection context.
        _context.SetConnectionChangeIntent(ConnectionChangeIntent.ReconnectOnSelfHeal);

        _logger.Info($"Recovering connection due to self-heal. ConnectionId: {_context.ConnectionId}");

        // Stored before Reconnect so the StartingConnection state raised during that reconnect
        // applies this recovery's settings.
        _currentRecovery = recoveryStrategy;

        try
        {
            await PublishSelfHealStarted(_context.ConnectionId, recoveryStrategy.Name);
            await _innerStrategy.Reconnect();
        }
        finally
        {
            // The finished event is published even when Reconnect throws; the exception then
            // reaches the catch in RecoverIfNeeded.
            await PublishSelfHealFinished(_context.ConnectionId);
        }
    }

    private async Task<bool> IsSelfHealOnNetworkAddressChangedFeatureEnabled()
    {
        var isFeatureEnabledQuery = new IsFeatureEnabledQuery
        {
            FeatureName = "feature_selfheal_on_networkaddresschanged_windows"
        };

        var result = await _mediator.Send(isFeatureEnabledQuery);

        return result;
    }

    private void Subscribe()
    {
        _eventAggregator.Subscribe(this, true);
    }

    private void Unsubscribe()
    {
        _eventAggregator.Unsubscribe(this);
    }

    private async Task OnStateChanged(
        VpnStateChanged stateChanged,
        ProtocolCallback<VpnStateChanged> next)
    {
        // Each successful connection enables the event handlers and resets the recovery source, so
        // the next failure starts from its first strategy.
        if (stateChanged.State == ProtocolVpnState.Connected)
        {
            Subscribe();
            _recoverySource.Reset();
        }

        if (stateChanged.State is ProtocolVpnState.StartingConnection)
        {
            // The StartingConnection state that opens each (re)connect applies the active recovery's protocol settings before the
            // inner strategy continues. Outside self-heal this is EmptyRecovery.
            await _currentRecovery.ConfigureProtocol(_context.ConnectionToken);
        }

        // The original callback always runs last, after any subscription or protocol configuration
        // above.
        await next(stateChanged);
    }

    private async Task TryRecoverKeys()
    {
        try
        {
            // Keys are refreshed only when validation reports them invalid; any error is logged
            // and swallowed, so Connect still rethrows the original exception.
            var keysValid = await _wireguardKeys.ValidateKeys(_context.ConnectionToken);

            if (!keysValid)
            {
                await _wireguardKeys.RefreshKeys(_context.ConnectionToken);
            }
        }
        catch (Exception ex)
        {
            _logger.Error(
                ex,
                "Error occured on wireguard keys recovery");
        }
    }

    private async Task PublishSelfHealStarted(Guid connectionId, string? actionName)
    {
        await _eventAggregator.PublishAsync(new WireguardSelfHealStarted
        {
            ConnectionId = connectionId,
            SelfHealActionName = actionName
        });
    }

    private async Task PublishSelfHealFinished(Guid connectionId)
    {
        await _eventAggregator.PublishAsync(new WireguardSelfHealFinished
        {
            ConnectionId = connectionId
        });
    }
    private static void LogNoStrategyFoundIfNeeded(NetworkAvailability networkAvailability)
    {
        // When the network is available, a missing strategy is not logged.
        if (networkAvailability == NetworkAvailability.Available)
        {
            return;
        }

        _logger.Warn($"Skipping WG selfheal while network is {networkAvailability} because no recovery returned");
    }

    private static readonly NLog.ILogger _logger = NLog.LogManager.GetCurrentClassLogger();
}
