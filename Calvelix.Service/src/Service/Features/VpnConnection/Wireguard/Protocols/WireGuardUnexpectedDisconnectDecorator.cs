/*
 * Wraps another VPN protocol strategy, passes every protocol call through to it, and adds
 * detection of WireGuard connections that drop without being asked to. Once a Connected state
 * arrives, the decorator subscribes itself to the event aggregator. Network-check and
 * network-change messages then ask the detector whether the link is down, and the decorator
 * publishes at most one VpnConnectionUnexpectedlyDisconnected per connected period. Disconnect and
 * DisposeAsync unsubscribe it before delegating.
 */
using MediatR;
using NLog;
using Calvelix.Messaging;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.Service.VPN.Wireguard.Configuration;
using Calvelix.Service.Features.FeaturesAvailability.Queries;
using Calvelix.Service.Features.VpnConnection.Callbacks;
using Calvelix.Service.Features.VpnConnection.Contexts;
using Calvelix.Service.Features.VpnConnection.Events;
using Calvelix.Service.Features.VpnConnection.Models;
using Calvelix.Service.Features.VpnConnection.Protocols;
using Calvelix.Service.Features.VpnConnection.Wireguard.Detectors;
using Calvelix.Utilities;

namespace Calvelix.Service.Features.VpnConnection.Wireguard.Protocols;

public class WireGuardUnexpectedDisconnectDecorator : IVpnProtocolStrategy,
    IHandle<VpnConnectionNetworkChecked>,
    IHandle<VpnConnectionNetworkChanged>
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    private readonly IVpnProtocolStrategy _innerStrategy;
    private readonly IVpnConnectionContext _context;
    private readonly IEventAggregator _eventAggregator;
    private readonly IMediator _mediator;
    private readonly IUnexpectedDisconnectDetector _unexpectedDisconnectDetector;
    private readonly IWireGuardConfiguration _configuration;
    /// <summary>
    /// True once the disconnect event has been published for the current connected period; it is
    /// reset to false on each Connected state.
    /// </summary>
    private readonly AtomicValue<bool> _wasUnexpectedDisconnectSent = new();

    public WireGuardUnexpectedDisconnectDecorator(IVpnProtocolStrategy innerStrategy,
        IVpnConnectionContext context,
        IEventAggregator eventAggregator,
        IMediator mediator,
        IUnexpectedDisconnectDetector unexpectedDisconnectDetector,
        IWireGuardConfiguration configuration)
    {
        _innerStrategy = innerStrategy;
        _context = context;
        _eventAggregator = eventAggregator;
        _mediator = mediator;
        _unexpectedDisconnectDetector = unexpectedDisconnectDetector;
        _configuration = configuration;
    }

    /// <summary>
    /// Address changes carry no availability reading, so Unknown is passed. With
    /// WireGuardUnexpectedDisconnectDetector, only the adapter state can then report a drop, and
    /// the feature flag gates this path.
    /// </summary>
    public async Task HandleAsync(VpnConnectionNetworkChanged message, CancellationToken cancellationToken)
    {
        bool isFeatureEnabled = await IsSelfHealOnNetworkAddressChangedFeatureEnabled();
        if (!isFeatureEnabled)
        {
            return;
        }

        await SendUnexpectedDisconnectIfNeeded(NetworkAvailability.Unknown);
    }

    public async Task HandleAsync(VpnConnectionNetworkChecked message, CancellationToken cancellationToken)
    {
        // A failed check maps to Unavailable, which reports a drop by itself while the machine is
        // active.
        NetworkAvailability networkAvailability = message.IsAvailable ? NetworkAvailability.Available : NetworkAvailability.Unavailable;
        await SendUnexpectedDisconnectIfNeeded(networkAvailability);
    }

    public VpnProtocol Protocol => _innerStrategy.Protocol;

    public void WithCallbacks(ProtocolCallbacks callbacks)
    {
        // Combines OnStateChanged with the caller's state callback so the decorator sees each
        // state change; the other callbacks are passed on as given.
        _innerStrategy.WithCallbacks(callbacks with
        {
            StateChangedCallback = callbacks.StateChangedCallback.WithBefore(OnStateChanged)
        });
    }

    public async Task Initialize()
    {
        await _innerStrategy.Initialize();
    }

    public async Task Connect()
    {
        await _innerStrategy.Connect();
    }

    public async Task Reconnect()
    {
        await _innerStrategy.Reconnect();
    }

    public async Task Disconnect()
    {
        // Unsubscribing first keeps network messages during a requested disconnect from being
        // reported as unexpected.
        Unsubscribe();
        await _innerStrategy.Disconnect();
    }

    public async ValueTask DisposeAsync()
    {
        Unsubscribe();
        await _innerStrategy.DisposeAsync();
    }

    private Task OnStateChanged(VpnStateChanged a)
    {
        if (a.State == ProtocolVpnState.Connected)
        {
            Subscribe();
            // Clears the sent flag so that a later drop in this new connected period is reported
            // again.
            _wasUnexpectedDisconnectSent.UpdateIfDifferent(value: false);
        }

        return Task.CompletedTask;
    }

    private async Task<bool> IsSelfHealOnNetworkAddressChangedFeatureEnabled()
    {
        var query = new IsFeatureEnabledQuery
        {
            FeatureName = "feature_selfheal_on_networkaddresschanged_windows"
        };

        // Uses CancellationToken.None, so the handler's token does not cancel the feature lookup.
        return await _mediator.Send(query, CancellationToken.None);
    }

    private async Task SendUnexpectedDisconnectIfNeeded(NetworkAvailability networkAvailability)
    {
        // Throws OperationCanceledException if the connection is already cancelled, before any
        // check runs.
        _context.ConnectionToken.ThrowIfCancellationRequested();
        Location? location = _configuration.WireguardConfig?.Location;
        if (location is null)
        {
            _logger.Warn("Missing location");
            return;
        }

        // The order matters: the flag is set only when the detector reports down, and a false
        // result from UpdateIfDifferent means the event was already sent, so repeated checks
        // publish once.
        if (!_unexpectedDisconnectDetector.IsConnectionDown(networkAvailability) ||
            !_wasUnexpectedDisconnectSent.UpdateIfDifferent(value: true))
        {
            return;
        }

        // Checked again just before publishing, so a connection cancelled after the first check
        // gets no event, though the flag stays set.
        _context.ConnectionToken.ThrowIfCancellationRequested();
        await _eventAggregator.PublishAsync(new VpnConnectionUnexpectedlyDisconnected
        {
            ConnectionId = _context.ConnectionId,
            Location = location,
            Protocol = Protocol
        });
    }

    private void Subscribe()
    {
        _eventAggregator.Subscribe(this);
    }

    private void Unsubscribe()
    {
        _eventAggregator.Unsubscribe(this);
    }
}
