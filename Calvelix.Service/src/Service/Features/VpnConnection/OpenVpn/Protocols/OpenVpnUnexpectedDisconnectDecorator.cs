/*
 * Wraps another protocol strategy, passing its lifecycle calls through unchanged while
 * intercepting the state and error callbacks it reports. A flag records whether the tunnel has
 * reached Connected. An unexpected Disconnected that arrives after that publishes
 * VpnConnectionUnexpectedlyDisconnected, tagged with the context's connection id, the protocol and
 * the location, before the state is forwarded. Errors raised while the machine is inactive are not
 * forwarded and are reported as an unexpected disconnect instead.
 */
using NLog;
using Calvelix.Messaging;
using Calvelix.Service.Common.PowerProfile.Observers;
using Calvelix.Service.Features.VpnConnection.Callbacks;
using Calvelix.Service.Features.VpnConnection.Contexts;
using Calvelix.Service.Features.VpnConnection.Events;
using Calvelix.Service.Features.VpnConnection.Models;
using Calvelix.Service.Features.VpnConnection.Protocols;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.Utilities;
using Calvelix.Service.HostingEnvironment.Observers;

namespace Calvelix.Service.Features.VpnConnection.OpenVpn.Protocols;

/// <summary>
/// A decorator that publishes a <see cref="VpnConnectionUnexpectedlyDisconnected"/> event when a VPN disconnect occurs unexpectedly.
/// </summary>
public class OpenVpnUnexpectedDisconnectDecorator : IVpnProtocolStrategy
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

    private readonly IVpnProtocolStrategy _innerStrategy;
    private readonly IEventAggregator _eventAggregator;
    private readonly IMachineStateObserver _machineState;
    private readonly IVpnConnectionContext _context;
    private readonly Location _location;
    /// <summary>
    /// Set on Connected and cleared when the event is published, so one event is sent per reached
    /// connection and a disconnect before any Connected sends none.
    /// </summary>
    private readonly AtomicValue<bool> _wasConnected;

    public OpenVpnUnexpectedDisconnectDecorator(
        IVpnProtocolStrategy innerStrategy,
        IEventAggregator eventAggregator,
        IMachineStateObserver machineState,
        IVpnConnectionContext context,
        Location location
    )
    {
        _innerStrategy = innerStrategy;
        _eventAggregator = eventAggregator;
        _machineState = machineState;
        _context = context;
        _location = location;
        _wasConnected = new AtomicValue<bool>(initialValue: false);
    }

    /// <summary>
    /// Get protocol type for this VPN strategy implementation.
    /// </summary>
    public VpnProtocol Protocol => _innerStrategy.Protocol;

    public void WithCallbacks(ProtocolCallbacks callbacks)
    {
        // The with expression copies the caller's callbacks and replaces only the state and error
        // handlers. The originals are captured as next, so each intercepted call still ends at the
        // caller's handler unless it is dropped below.
        _innerStrategy.WithCallbacks(
            callbacks: callbacks with
            {
                StateChangedCallback = a => OnStateChanged(
                    stateChanged: a,
                    next: callbacks.StateChangedCallback
                ),
                ErrorOccuredCallback = a => OnErrorOccured(
                    errorOccured: a,
                    next: callbacks.ErrorOccuredCallback
                )
            }
        );
    }

    public async Task Initialize() => await _innerStrategy.Initialize();

    public async Task Connect() => await _innerStrategy.Connect();

    public async Task Reconnect() => await _innerStrategy.Reconnect();

    public async Task Disconnect() => await _innerStrategy.Disconnect();

    public async ValueTask DisposeAsync() => await _innerStrategy.DisposeAsync();

    private async Task OnErrorOccured(VpnProtocolErrorOccured errorOccured, ProtocolCallback<VpnProtocolErrorOccured> next)
    {
        if (_machineState.IsActive)
        {
            await next(errorOccured);
            return;
        }

        _logger.Info(
            message: $"Received error orcurred which will not be propagated because machine is inactive." +
            $" ConnectionId: {_context.ConnectionId}."
        );
        // Here the original error is never passed to next, and the event is published whether or
        // not Connected was ever seen.
        await MarkDisconnectAndSendUnexpectedDisconnectEvent();
    }

    private async Task OnStateChanged(VpnStateChanged stateChanged, ProtocolCallback<VpnStateChanged> next)
    {
        if (stateChanged.State == ProtocolVpnState.Connected)
            _wasConnected.UpdateIfDifferent(value: true);

        // Any state other than Disconnected, or a change the context flags as expected, falls
        // through to plain forwarding at the end.
        if (!_context.IsStateChangeExpected && stateChanged.State == ProtocolVpnState.Disconnected)
        {
            // A Disconnected that never followed a Connected, such as a failed first attempt, is
            // forwarded without the event.
            if (_wasConnected.Value == false)
            {
                await next(stateChanged);
                return;
            }

            _logger.Warn(message: $"Received disconnected state when did not expect it. ConnectionId: {_context.ConnectionId}.");
            // Publishing first means subscribers see the event before the downstream state
            // callback runs, and the flag reset keeps a repeated Disconnected from publishing
            // again.
            await MarkDisconnectAndSendUnexpectedDisconnectEvent();
            await next(stateChanged);
            return;
        }

        await next(stateChanged);
    }

    private async Task MarkDisconnectAndSendUnexpectedDisconnectEvent()
    {
        _wasConnected.UpdateIfDifferent(value: false);
        await _eventAggregator.PublishAsync(
            new VpnConnectionUnexpectedlyDisconnected
            {
                ConnectionId = _context.ConnectionId,
                Protocol = Protocol,
                Location = _location
            }
        );
    }
}
