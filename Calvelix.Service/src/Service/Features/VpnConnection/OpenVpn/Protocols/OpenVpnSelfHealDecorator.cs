/*
 * Wraps another protocol strategy and reconnects it by itself after an unexpected disconnect. Once
 * the wrapped protocol reports Connected, the decorator subscribes itself to the event aggregator
 * so it receives VpnConnectionUnexpectedlyDisconnected messages. If the machine is active when
 * such a message arrives, it reconnects at once. Otherwise it waits for a resume power event, then
 * for the network to become available within a configured timeout, and only then reconnects.
 * Reconnect failures and a network timeout go to the error callback stored by WithCallbacks, and
 * Disconnect and DisposeAsync drop the aggregator subscription and any pending waits.
 */
using System;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Calvelix.Messaging;
using Calvelix.Messaging.Reactive;
using Calvelix.Service.Common.Network.Events;
using Calvelix.Service.Common.PowerProfile.Models;
using Calvelix.Service.Common.PowerProfile.Observers;
using Calvelix.Service.Features.VpnConnection.Callbacks;
using Calvelix.Service.Features.VpnConnection.Contexts;
using Calvelix.Service.Features.VpnConnection.Events;
using Calvelix.Service.Features.VpnConnection.Models;
using Calvelix.Service.Features.VpnConnection.Models.Mappers;
using Calvelix.Service.Features.VpnConnection.OpenVpn.Options;
using Calvelix.Service.Features.VpnConnection.Protocols;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.ServiceContracts.VpnConnection.Models;
using Calvelix.Utilities;
using PowerStateChanged = Calvelix.Service.Common.PowerProfile.Events.PowerStateChanged;
using Calvelix.Service.HostingEnvironment.Observers;

namespace Calvelix.Service.Features.VpnConnection.OpenVpn.Protocols;

public class OpenVpnSelfHealDecorator(
        IVpnProtocolStrategy protocol,
        IEventAggregator eventAggregator,
        IMachineStateObserver machineState,
        IVpnConnectionContext context,
        OpenVpnOptions openVpnOptions) : IVpnProtocolStrategy, IHandle<VpnConnectionUnexpectedlyDisconnected>
{
    /// <summary>
    /// Serializes HandleInactiveMachineState, so repeated disconnect messages dispose and replace
    /// the resume subscription one at a time.
    /// </summary>
    private readonly AsyncLock _lock = new();
    private readonly IVpnProtocolStrategy _protocol = protocol;
    private readonly IEventAggregator _eventAggregator = eventAggregator;
    private readonly IMachineStateObserver _machineState = machineState;
    private readonly IVpnConnectionContext _context = context;
    private readonly OpenVpnOptions _options = openVpnOptions;

    /// <summary>
    /// Pending wait for a resume power event; set only in HandleInactiveMachineState, under _lock.
    /// </summary>
    private IDisposable? _reconnectSubscription;
    /// <summary>
    /// Pending wait for network availability after a resume; set from the resume subscription's
    /// callback, outside _lock.
    /// </summary>
    private IDisposable? _networkSubscription;
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
    /// <summary>
    /// Holds the callbacks exactly as passed to WithCallbacks, without the state-change wrapper, so
    /// errors raised here are reported straight to the caller.
    /// </summary>
    private ProtocolCallbacks _callbacks = ProtocolCallbacks.Empty;

    public async Task HandleAsync(VpnConnectionUnexpectedlyDisconnected message,
        CancellationToken cancellationToken)
    {
        // An active machine reconnects immediately; otherwise the reconnect is deferred until
        // resume and network availability.
        if (_machineState.IsActive)
        {
            await ReconnectAfterUnexpectedDisconnect();
            return;
        }

        await HandleInactiveMachineState();
    }

    public VpnProtocol Protocol => _protocol.Protocol;
    public void WithCallbacks(ProtocolCallbacks callbacks)
    {
        _callbacks = callbacks;
        // The inner protocol gets the same callbacks except the state callback, which runs through
        // OnStateChanged first; the caller's errors and other callbacks are untouched.
        _protocol.WithCallbacks(callbacks with
        {
            StateChangedCallback = a => OnStateChanged(a, callbacks.StateChangedCallback)
        });
    }

    public async Task Initialize()
    {
        await _protocol.Initialize();
    }

    public async Task Connect()
    {
        await _protocol.Connect();
    }

    public async Task Reconnect()
    {
        await _protocol.Reconnect();
    }

    public async Task Disconnect()
    {
        // Stops listening before the inner disconnect, so this decorator no longer reacts to
        // disconnect messages or pending resume and network waits while tearing down.
        Unsubscribe();
        await _protocol.Disconnect();
    }

    public async ValueTask DisposeAsync()
    {
        Unsubscribe();
        await _protocol.DisposeAsync();
    }

    private async Task OnStateChanged(VpnStateChanged vpnStateChanged, ProtocolCallback<VpnStateChanged> next)
    {
        // Connecting and Disconnecting transitions the context does not expect are dropped and
        // never reach the caller's callback; every other state is forwarded.
        if (!_context.IsStateChangeExpected &&
            vpnStateChanged.State is ProtocolVpnState.Connecting or ProtocolVpnState.Disconnecting)
        {
            return;
        }

        if (vpnStateChanged.State == ProtocolVpnState.Connected)
        {
            // Subscribing on every Connected event assumes the aggregator ignores a repeated
            // subscription of the same handler.
            _eventAggregator.Subscribe(this);
        }

        await next(vpnStateChanged);
    }

    private async Task HandleInactiveMachineState()
    {
        using var _ = await _lock.LockAsync();
        _reconnectSubscription?.Dispose();
        _networkSubscription?.Dispose();
        // Where keeps only the two resume states, and Take(1) makes just the first resume after
        // the disconnect start the network wait.
        _reconnectSubscription = _eventAggregator
            .Observe<PowerStateChanged>()
            .Where(a => a.State is PowerState.ResumeAutomatic or PowerState.ResumeSuspend)
            .Take(1)
            .Subscribe(a => WaitForNetworkToReconnect());
    }

    private void WaitForNetworkToReconnect()
    {
        // Timeout covers the whole wait; if no IsAvailable=true event arrives within
        // ReconnectAfterSleepTimeout, Catch swaps the TimeoutException for the sequence from
        // OnNetworkTimeoutOccurred and no reconnect runs.
        _networkSubscription = _eventAggregator
            .Observe<NetworkAvailabilityChanged>()
            .Where(a => a.IsAvailable)
            .Take(1)
            .Timeout(_options.ReconnectAfterSleepTimeout)
            .Catch<NetworkAvailabilityChanged, TimeoutException>(a => OnNetworkTimeoutOccurred())
            .SubscribeSafeAsync(a => ReconnectAfterUnexpectedDisconnect());
    }

    private async Task ReconnectAfterUnexpectedDisconnect()
    {
        _logger.Info($"Reconnecting after unexpected disconnect. ConnectionId: {_context.ConnectionId}");
        // Reason and intent are written to the context before Reconnect, so they are already
        // recorded when the inner protocol reconnects.
        _context.SetConnectionReason(ConnectionReason.ReconnectAfterDrop);
        _context.SetConnectionChangeIntent(_context.IsManualConnection
            ? ConnectionChangeIntent.ReconnectManuallyAfterUnexpectedDisconnect
            : ConnectionChangeIntent.ReconnectAfterUnexpectedDisconnect);

        // Cancellation ends the attempt silently; any other exception is mapped to an error code
        // and reported through the stored error callback.
        try
        {
            await _protocol.Reconnect();
        }
        catch (OperationCanceledException)
        {
        }
        catch (Exception err)
        {
            await _callbacks.ErrorOccuredCallback(new VpnProtocolErrorOccured
            {
                ErrorCode = err.ToVpnConnectionErrorCode(),
                ErrorMessage = "Failed to reconnect after unexpected disconnect",
                Protocol = Protocol
            });
        }
    }

    private IObservable<NetworkAvailabilityChanged> OnNetworkTimeoutOccurred()
    {
        _logger.Info("Skipping reconnect: Network available was not received within expected time range");
        _callbacks.ErrorOccuredCallback(new VpnProtocolErrorOccured
        {
            ErrorCode = VpnConnectionErrorCode.NetworkUnavailable,
            ErrorMessage = "Network available was not received within expected time range",
            Protocol = Protocol
        });

        // An empty sequence completes without values, so the SubscribeSafeAsync reconnect handler
        // never runs after a timeout.
        return Observable.Empty<NetworkAvailabilityChanged>();
    }

    /// <summary>
    /// Shared by Disconnect and DisposeAsync; disposing a null subscription is skipped by the null
    /// checks.
    /// </summary>
    private void Unsubscribe()
    {
        _eventAggregator.Unsubscribe(this);
        _reconnectSubscription?.Dispose();
        _networkSubscription?.Dispose();
    }

}
