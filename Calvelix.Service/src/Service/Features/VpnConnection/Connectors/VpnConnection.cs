/*
 * Drives one VPN connection through a protocol strategy. It handles connecting, pausing with a
 * timed resume, ending a pause early, disconnecting and changing the exit location, and publishes
 * every state, pause, percentage, countdown and error change through the event aggregator. The
 * protocol reports back through callbacks registered in the constructor, and those reports are
 * mapped to VpnState and passed through ChangeState. On the way, the duration stopwatch and the
 * performance transactions are updated. The instance shares the atomic VpnState, the pause state,
 * the finished flag and the context (reason, intent, cancellation token, transactions) across all
 * paths. Disconnection is one-shot: afterwards Connect, Pause, DisablePause and UpdateExitLocation
 * throw, and the context is disposed.
 */
using Calvelix.Service.Features.VpnConnection.Connectors.Settings;
using Calvelix.Service.Features.VpnConnection.Contexts;
using Calvelix.Service.Features.VpnConnection.Models;
using Calvelix.Service.Features.VpnConnection.Options;
using Calvelix.Service.Features.VpnConnection.Protocols;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.ServiceContracts.VpnConnection.Models;
using Calvelix.Utilities.Scheduling;
using Calvelix.Utilities.Timing;
using Calvelix.Utilities.Windows.Analytics;
using PauseVpn = Calvelix.ServiceContracts.PauseVpn;
using System.ComponentModel;
using Calvelix.Service.Features.VpnConnection.Callbacks;
using Calvelix.Service.Features.VpnConnection.Events;
using Calvelix.Service.Features.VpnConnection.Exceptions;
using Calvelix.Service.Features.VpnConnection.Models.Mappers;
using Calvelix.Utilities;

namespace Calvelix.Service.Features.VpnConnection.Connectors;

public class VpnConnection : IVpnConnection
{
    /// <summary>
    /// Serializes disconnections so that only one caller runs the teardown; it works together with
    /// the _isFinished check made both before and inside the lock.
    /// </summary>
    private readonly Utilities.AsyncLock _disconnectLock = new();

    private readonly NLog.ILogger _logger = NLog.LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Holds the published state; ChangeState relies on its UpdateIfDifferent so a repeated report
    /// of the same state logs and publishes nothing.
    /// </summary>
    private readonly Utilities.AtomicValue<VpnState> _state = new(VpnState.Disconnected);
    private readonly IVpnConnectionContext _context;
    private readonly IEventAggregator _eventAggregator;
    private readonly IPerformanceTracer _performanceTracer;
    private readonly IScheduler _scheduler;
    private readonly VpnPauseOptions _pauseOptions;
    private readonly IVpnProtocolStrategy _vpnProtocolStrategy;
    private readonly IStopwatch _stopwatch;

    /// <summary>
    /// Set once at the start of teardown and never reset; from then on EnsureNotFinished rejects
    /// further operations and later Disconnect calls return early.
    /// </summary>
    private bool _isFinished;
    private Location _location;
    /// <summary>
    /// Changed only through ChangePauseState, which publishes each new value.
    /// </summary>
    private PauseVpn.PauseStates _pauseState;
    /// <summary>
    /// True once the connection has reached Connected, or from the initial settings when
    /// recreating. It selects Reconnecting over Connecting in ToVpnConnectionState, decides whether
    /// Connect marks its changes as expected, and is reported as WasConnected.
    /// </summary>
    private bool _hasConnected;

    public VpnConnection(IEventAggregator eventAggregator,
                         IScheduler scheduler,
                         IVpnProtocolStrategy vpnProtocolStrategy,
                         IVpnConnectionContext context,
                         IStopwatch stopwatch,
                         IPerformanceTracer performanceTracer,
                         VpnPauseOptions pauseOptions,
                         Location location,
                         VpnConnectionInitialSettings initialSettings)
    {
        _eventAggregator = eventAggregator;
        _scheduler = scheduler;
        _vpnProtocolStrategy = vpnProtocolStrategy;
        _context = context;
        _performanceTracer = performanceTracer;
        _pauseOptions = pauseOptions;
        _location = location;
        _stopwatch = stopwatch;
        ConnectionId = context.ConnectionId;
        // Registering here means the state, error and percentage callbacks are in place before any
        // Initialize or Connect call reaches the strategy.
        _vpnProtocolStrategy.WithCallbacks(new ProtocolCallbacks
                                           {
                                               StateChangedCallback = new ProtocolCallback<VpnStateChanged>(OnStateChanged),
                                               ErrorOccuredCallback = new ProtocolCallback<VpnProtocolErrorOccured>(OnErrorOccured),
                                               PercentageChangedCallback = new ProtocolCallback<int>(OnPercentageChanged)
                                           });
        // A recreated connection that had connected before maps later connecting reports to
        // Reconnecting from the start.
        _hasConnected = initialSettings.HasPreviouslyConnected;
        var initLog = _hasConnected ? "Recreating" : "Creating";
        _logger.Info($"{initLog} connection to {context.ConnectionName}. ConnectionId: {ConnectionId}");
    }

    /// <summary>
    /// The stopwatch runs only while the state mapped from the protocol is Connected (see
    /// SetConnectionDurationTimer), so this reflects connected time only.
    /// </summary>
    private TimeSpan CurrentConnectionDuration => _stopwatch.Elapsed;

    public async Task Disconnect(ConnectionReason connectionReason, ConnectionChangeIntent connectionChangeIntent)
    {
        // Every intent except ReconnectOnConnectionRecovery counts as done. That makes the
        // disconnect publish the finish-started and finished events and move to Disconnected.
        var isDoneWithIntent = IsDoneWithIntent(connectionChangeIntent);
        await Disconnect(connectionReason, connectionChangeIntent, isDoneWithIntent);
    }

    public async Task DisablePause()
    {
        EnsureNotFinished();

        // Only a Paused connection can be resumed early; any other pause state, including Pausing,
        // returns without doing anything.
        if (_pauseState != PauseVpn.PauseStates.Paused)
        {
            _logger.Info($"Skipping connection pause disabling, pause already disabled. ConnectionId: {ConnectionId}");
            return;
        }
        
        StopPauseScheduler();

        // This intent marks a manual resume, unlike the ConnectAfterPause intent that the timed
        // resume in StartPauseScheduler sets.
        _context.SetConnectionChangeIntent(ConnectionChangeIntent.ConnectDuringPause);
        await DisablePause(PauseVpn.PauseStates.Disabling);
    }

    public async Task Pause(TimeSpan duration)
    {
        EnsureNotFinished();

        Task? connectionChangeTask = null;

        try
        {
            // Marks the coming drop to Disconnecting as intended, so the published state change
            // carries ChangedWithIntent true.
            _context.SetIsStateChangeExpected(true);
            LogActionStarted("pausing");

            _context.SetConnectionChangeIntent(ConnectionChangeIntent.Pause);
            // Starts a new disconnection transaction tagged with the Pause intent;
            // FinishTransactions closes it when the protocol reports Disconnected.
            SetDisconnectionTransaction(_context.ConnectionReason, _context.ConnectionChangeIntent);

            // The Pausing state and the full duration as the first countdown are published and the
            // timer starts, all before the protocol disconnect. Paused is set only after that
            // disconnect completes.
            await ChangePauseState(PauseVpn.PauseStates.Pausing);
            await NotifyCountdownChanged(duration);

            StartPauseScheduler(duration);

            await ChangeState(VpnState.Disconnecting);
            connectionChangeTask = _vpnProtocolStrategy.Disconnect();
            await connectionChangeTask;

            await ChangePauseState(PauseVpn.PauseStates.Paused);
        }
        catch (Exception e)
        {
            // A failed pause stops the timer, resets the pause state to Disabled and publishes a
            // pause error. Nothing is rethrown, and VpnState stays wherever the failure left it.
            LogActionFailed("pausing", e);
            StopPauseScheduler();
            await ChangePauseState(PauseVpn.PauseStates.Disabled);
            await NotifyPauseErrorOccured(e);
        }
    }

    public Guid ConnectionId { get; }

    public async Task Connect(ConnectionReason connectionReason, ConnectionChangeIntent connectionChangeIntent)
    {
        EnsureNotFinished();
        // Throws OperationCanceledException if CancelConnection already ran, before any state is
        // changed.
        EnsureNotCancelled();

        try
        {
            // A first connect marks its coming state changes as intended; a connection that has
            // connected before does not.
            _context.SetIsStateChangeExpected(!_hasConnected);

            LogActionStarted("initializing");

            SetReasonAndIntent(connectionReason, connectionChangeIntent);
            await ChangeState(VpnState.Connecting);
            await NotifyPercentageChanged(0);

            // The initialise stage is timed as a child of the connection transaction, which must
            // be set in the context; the child ends when Initialize returns or throws.
            using (_context.ConnectionTransaction!.StartChild("initialise-stage"))
            {
                await _vpnProtocolStrategy.Initialize();
            }

            LogActionStarted("connecting");

            // Reaching Connected is reported later through OnStateChanged, which also finishes the
            // connection transaction.
            await _vpnProtocolStrategy.Connect();
        }
        catch (Exception e) when (e is not OperationCanceledException)
        {
            LogActionFailed("connecting", e);
            await NotifyErrorOccured(e);
            throw;
        }
    }

    public Models.VpnConnectionState GetState()
        => new()
           {
               ConnectionId = ConnectionId,
               VpnState = _state.Value,
               Protocol = _vpnProtocolStrategy.Protocol,
               Location = _location,
               PauseState = _pauseState,
               ConnectionDuration = CurrentConnectionDuration
           };

    public void CancelConnection()
    {
        LogActionStarted("cancelling");
        // Cancellation goes through the context's token. Connect checks it before starting, and
        // the private DisablePause treats OperationCanceledException as a quiet end.
        _context.CancelConnection();
    }

    public void UpdateExitLocation(Location exitLocation)
    {
        EnsureNotFinished();

        // Only a connection whose location has a transit location accepts a new exit; any other
        // throws ExitLocationUnsupported.
        if (_location.TransitLocation is null)
        {
            throw new ExitLocationUnsupported();
        }

        _logger.Info($"Updated exit location. ConnectionId: {ConnectionId}");

        // The new exit's fields are taken, but IpAddress, ConnectionIps and TransitLocation are
        // kept from the current location.
        _location = exitLocation with
                    {
                        IpAddress = _location.IpAddress,
                        ConnectionIps = _location.ConnectionIps,
                        TransitLocation = _location.TransitLocation
                    };
    }

    private async Task Disconnect(ConnectionReason connectionReason, ConnectionChangeIntent connectionChangeIntent, bool isDoneWithIntent)
    {
        // A cheap check without the lock; it is repeated inside the lock because another caller
        // may have finished while this one waited.
        if (_isFinished)
        {
            _logger.Info($"VPN connection is finished skipping disconnection. ConnectionId: {ConnectionId}");
            return;
        }

        using (await _disconnectLock.LockAsync())
        {
            if (_isFinished)
            {
                _logger.Info($"VPN connection is finished skipping disconnection. ConnectionId: {ConnectionId}");
                return;
            }

            // Set before any awaited work, so concurrent Connect or Pause calls fail and a
            // disconnect triggered by OnErrorOccured returns early, even if this teardown later
            // throws.
            _isFinished = true;

            try
            {
                LogActionStarted("disconnecting");

                _context.SetIsStateChangeExpected(true);

                SetReasonAndIntent(connectionReason, connectionChangeIntent);
                SetDisconnectionTransaction(connectionReason, connectionChangeIntent);
                // For a recovery reconnect, both finish events and the forced move to Disconnected
                // are skipped.
                if (isDoneWithIntent)
                {
                    await NotifyConnectionFinishStarted(ConnectionId);
                }

                // Any running pause countdown is stopped before the protocol disconnect.
                StopPauseScheduler();
                
                await ChangeState(VpnState.Disconnecting);
                await _vpnProtocolStrategy.Disconnect();

                if (isDoneWithIntent)
                {
                    // NotifyConnectionFinished sets Disconnected itself, whether or not the
                    // protocol reported it.
                    await NotifyConnectionFinished(ConnectionId);
                }
            }
            catch (Exception e)
            {
                // The error is published and rethrown; the finally block still disposes the
                // context.
                LogActionFailed("disconnecting", e);
                await NotifyErrorOccured(e);
                throw;
            }
            finally
            {
                // TryCleanup catches its own failure and only logs it, so a disposal error never
                // replaces the exception from the teardown.
                await TryCleanup();
            }
        }
    }

    private void SetDisconnectionTransaction(ConnectionReason connectionReason, ConnectionChangeIntent connectionChangeIntent)
    {
        var transaction = CreateDisconnectionTransaction(connectionReason, connectionChangeIntent);

        _context.SetDisconnectionTransaction(transaction);
    }

    private IPerformanceTransaction CreateDisconnectionTransaction(ConnectionReason connectionReason, ConnectionChangeIntent connectionChangeIntent)
    {
        // Each disconnect or pause starts a fresh transaction, tagged with intent, reason and
        // protocol for grouping.
        var transaction = _performanceTracer.Start("vpn-disconnection", "other-stages");
        transaction.SetTag("intent", connectionChangeIntent.ToString());
        transaction.SetTag("reason", connectionReason.ToString());
        transaction.SetTag("protocol", _vpnProtocolStrategy.Protocol.ToString());
        return transaction;
    }

    private void EnsureNotFinished()
    {
        if (_isFinished)
        {
            throw new VpnConnectionException("Connection is finished");
        }
    }

    private void EnsureNotCancelled() => _context.ConnectionToken.ThrowIfCancellationRequested();

    /// <summary>
    /// Ticks every TickInterval over the pause duration and publishes the countdown. The last
    /// callback sets ConnectAfterPause and resumes with the Resuming pause state.
    /// </summary>
    private void StartPauseScheduler(TimeSpan duration)
        => _scheduler.ExecuteRepeatedly(_pauseOptions.TickInterval,
                                        duration,
                                        time => OnIntervalPassed(time, duration),
                                        () =>
                                        {
                                            _context.SetConnectionChangeIntent(ConnectionChangeIntent.ConnectAfterPause);
                                            return DisablePause(PauseVpn.PauseStates.Resuming);
                                        });

    private void StopPauseScheduler() => _scheduler.Stop();

    private async Task TryCleanup()
    {
        try
        {
            await _context.DisposeAsync();
        }
        catch (Exception e)
        {
            _logger.Error(e, $"Failed to clean up connection. ConnectionId: {ConnectionId}");
        }
    }

    private Task OnIntervalPassed(TimeSpan remainingTime, TimeSpan upperBoundTime)
    {
        // The countdown is the duration minus the time passed in: upperBoundTime 05:00 and a time
        // of 01:00 publish 04:00.
        var remainingCountdown = upperBoundTime - remainingTime;
        // Publishing is not awaited, so the tick callback returns at once.
        NotifyCountdownChanged(remainingCountdown).Forget();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Shared by the manual resume (Disabling) and the timed resume (Resuming); the state argument
    /// is only what gets published.
    /// </summary>
    private async Task DisablePause(PauseVpn.PauseStates state)
    {
        Task? connectionChangeTask = null;
        
        try
        {
            LogActionStarted("disabling pause");

            // Reconnecting, the pause state and a zero percentage are published before the
            // protocol Reconnect call starts.
            await ChangeState(VpnState.Reconnecting);
            await ChangePauseState(state);
            await NotifyPercentageChanged(0);
            connectionChangeTask = _vpnProtocolStrategy.Reconnect();
            await connectionChangeTask;
        }
        catch (OperationCanceledException)
        {
        }
        catch (Exception e)
        {
            LogActionFailed("disabling pause", e);
            await NotifyErrorOccured(e);
            // A failed resume tears the connection down with the intent set before this call. The
            // public overload treats that intent as done, so the finish events are published.
            await Disconnect(_context.ConnectionReason, _context.ConnectionChangeIntent);
        }
        finally
        {
            // The pause state always returns to Disabled, whether the reconnect succeeded, was
            // cancelled or failed.
            await ChangePauseState(PauseVpn.PauseStates.Disabled);
        }
    }

    private async Task OnStateChanged(VpnStateChanged stateChanged)
    {
        // Unmapped protocol states throw InvalidEnumArgumentException before the timer or
        // transactions are touched.
        var state = ToVpnConnectionState(stateChanged.State);

        // The timer and transactions are updated before the change is published, so a listener
        // reading GetState sees the current duration.
        SetConnectionDurationTimer(state);
        FinishTransactions(state);
        await ChangeState(state);
    }

    private void SetConnectionDurationTimer(VpnState state)
    {
        if (state is VpnState.Connected)
        {
            _stopwatch.Start();
        }
        else
        {
            _stopwatch.Stop();
        }
    }

    private void FinishTransactions(VpnState state)
    {
        switch (state)
        {
            case VpnState.Connected:
                // Either transaction may be absent, so a missing one is skipped rather than
                // failing the callback.
                _context.ConnectionTransaction?.Finish();
                break;
            case VpnState.Disconnected:
                _context.DisconnectionTransaction?.Finish();
                break;
        }
    }

    private async Task OnErrorOccured(VpnProtocolErrorOccured errorOccured)
    {
        // The protocol's own code and message are published, then the connection is torn down
        // without finish events because isDoneWithIntent is false.
        await NotifyErrorOccured(errorOccured);
        await Disconnect(_context.ConnectionReason, _context.ConnectionChangeIntent, false);
    }

    private async Task OnPercentageChanged(int percentage) => await NotifyPercentageChanged(percentage);

    private async Task ChangeState(VpnState newState)
    {
        // The previous value is read before the update so the log and event can show both sides.
        var prevState = _state.Value;
        if (!_state.UpdateIfDifferent(newState))
        {
            return;
        }

        _logger.Info($"VPN state changed: {prevState} -> {newState}. " +
                     $"Connection reason: {_context.ConnectionReason}. " +
                     $"Change Intent: {_context.ConnectionChangeIntent}. " +
                     $"ConnectionId: {ConnectionId}");

        // _hasConnected is set before publishing, and the expected flag is cleared only after. A
        // Connected event still carries the attempt's ChangedWithIntent, while later unplanned
        // changes are reported as not intended.
        MarkIfConnectionSuccessful();
        await NotifyStateChanged(newState, prevState);
        MarkIsStateChangeExpected();
    }

    private void MarkIfConnectionSuccessful()
    {
        if (_state.Value is VpnState.Connected)
        {
            _hasConnected = true;
        }
    }
    
    private void MarkIsStateChangeExpected()
    {
        if (_state.Value is VpnState.Connected)
        {
            _context.SetIsStateChangeExpected(false);
        }
    }

    private async Task ChangePauseState(PauseVpn.PauseStates newState)
    {
        // Setting the same pause state twice logs and publishes nothing.
        if (_pauseState == newState)
        {
            return;
        }

        _logger.Info($"VPN pause state changed: {_pauseState} -> {newState}. ConnectionId: {ConnectionId}");
        _pauseState = newState;

        await NotifyPauseStateChanged(newState);
    }

    private void LogActionStarted(string action) => _logger.Info($"Starting {action} connection. ConnectionId: {ConnectionId}");

    private void LogActionFailed(string action, Exception exception)
        => _logger.Error(exception, $"Failed {action} connection. ConnectionId: {ConnectionId}");

    private Task NotifyStateChanged(VpnState newState, VpnState previousState)
        => _eventAggregator.PublishAsync(new VpnConnectionStateChanged
                                         {
                                             ConnectionId = ConnectionId,
                                             NewState = newState,
                                             PreviousState = previousState,
                                             Location = _location,
                                             Protocol = _vpnProtocolStrategy.Protocol,
                                             ChangedWithIntent = _context.IsStateChangeExpected,
                                             ConnectionReason = _context.ConnectionReason,
                                             ConnectionChangeIntent = _context.ConnectionChangeIntent,
                                             IsManualConnection = _context.IsManualConnection
                                         });

    private Task NotifyErrorOccured(Exception exception)
        => _eventAggregator.PublishAsync(new VpnConnectionErrorOccured
                                         {
                                             ConnectionId = ConnectionId,
                                             Location = _location,
                                             ErrorCode = exception.ToVpnConnectionErrorCode(),
                                             ErrorMessage = exception.Message,
                                             Protocol = _vpnProtocolStrategy.Protocol,
                                             ConnectionChangeIntent = _context.ConnectionChangeIntent,
                                             ConnectionReason = _context.ConnectionReason
                                         });

    private Task NotifyErrorOccured(VpnProtocolErrorOccured errorOccured)
        => _eventAggregator.PublishAsync(new VpnConnectionErrorOccured
                                         {
                                             ConnectionId = ConnectionId,
                                             Protocol = errorOccured.Protocol,
                                             Location = _location,
                                             ErrorCode = errorOccured.ErrorCode,
                                             ErrorMessage = errorOccured.ErrorMessage,
                                             ConnectionChangeIntent = _context.ConnectionChangeIntent,
                                             ConnectionReason = _context.ConnectionReason
                                         });

    private Task NotifyPercentageChanged(int percentage) =>
        _eventAggregator.PublishAsync(new VpnConnectionPercentageChanged
                                      {
                                          ConnectionId = ConnectionId,
                                          Percentage = percentage
                                      });

    private Task NotifyPauseStateChanged(PauseVpn.PauseStates newState)
        => _eventAggregator.PublishAsync(new VpnConnectionPauseStateChanged
                                         {
                                             ConnectionId = ConnectionId,
                                             NewState = newState
                                         });

    private Task NotifyCountdownChanged(TimeSpan remainingTime)
        => _eventAggregator.PublishAsync(new VpnConnectionPauseCountdownChanged
                                         {
                                             ConnectionId = ConnectionId,
                                             RemainingTime = remainingTime
                                         });

    /// <summary>
    /// Carries only the message, without ConnectionId or protocol.
    /// </summary>
    private Task NotifyPauseErrorOccured(Exception exception)
        => _eventAggregator.PublishAsync(new VpnConnectionPauseErrorOccured
                                         {
                                             ErrorMessage = exception.Message
                                         });

    private Task NotifyConnectionFinishStarted(Guid connectionId)
        => _eventAggregator.PublishAsync(new VpnConnectionFinishStarted
                                         {
                                             ConnectionId = connectionId,
                                             ConnectionChangeIntent = _context.ConnectionChangeIntent,
                                             WasConnected = _hasConnected
                                         });

    private async Task NotifyConnectionFinished(Guid connectionId)
    {
        // This path does not go through OnStateChanged, so the stopwatch and transactions are not
        // changed here; Disconnected is published before VpnConnectionFinished.
        await ChangeState(VpnState.Disconnected);

        await _eventAggregator.PublishAsync(new VpnConnectionFinished
                                            {
                                                ConnectionId = connectionId,
                                                RequestedProtocol = _context.RequestedProtocol,
                                                ConnectionDuration = CurrentConnectionDuration,
                                                ConnectionChangeIntent = _context.ConnectionChangeIntent,
                                            });
    }

    private void SetReasonAndIntent(ConnectionReason connectionReason, ConnectionChangeIntent connectionChangeIntent)
    {
        _context.SetConnectionReason(connectionReason);
        _context.SetConnectionChangeIntent(connectionChangeIntent);
    }

    private VpnState ToVpnConnectionState(ProtocolVpnState protocolVpnState)
    {
        // Once Connected has been reached, a later Connecting or TestingConnection report maps to
        // Reconnecting; before that it maps to Connecting.
        VpnState connectingState = _hasConnected ? VpnState.Reconnecting : VpnState.Connecting;

        return protocolVpnState switch
        {
            ProtocolVpnState.StartingConnection or
                ProtocolVpnState.Connecting or
                ProtocolVpnState.TestingConnection => connectingState,
            ProtocolVpnState.Connected => VpnState.Connected,
            ProtocolVpnState.Disconnecting => VpnState.Disconnecting,
            ProtocolVpnState.Disconnected => VpnState.Disconnected,
            _ => throw new InvalidEnumArgumentException($"ProtocolVpnState {protocolVpnState} is not supported for connection")
        };
    }

    /// <summary>
    /// Only a disconnect for connection recovery is treated as not finishing the connection for
    /// good.
    /// </summary>
    private static bool IsDoneWithIntent(ConnectionChangeIntent intent) => intent is not ConnectionChangeIntent.ReconnectOnConnectionRecovery;
}
