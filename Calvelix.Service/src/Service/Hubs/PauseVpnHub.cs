/*
 * Runs a timed pause of whichever VPN connection is currently connected and publishes the pause
 * state, countdown and errors through the event aggregator. Enabling starts the countdown timer,
 * asks the connected IPausable to pause and stores the end time. The pause ends when the timer
 * completes or DisablePauseAsync is called, and both paths publish a resumed state, end the
 * connection's pause and then cancel. Connection state events move _state from IsPausing to
 * Paused, or back to Resumed when the connection exits. SetState publishes only when _state
 * actually changes, unless forced.
 */
using NLog;
using Calvelix.ServiceContracts.PauseVpn;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.Utilities;
using Calvelix.Utilities.Timing;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.Legacy;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Calvelix.Messaging;
using Calvelix.Utilities.Windows.Analytics;

namespace Calvelix.Service.Hubs
{
    public class PauseVpnHub: IPauseVpnService
    {
        private const string PauseVpnErrorMessage = "Error on pausing VPN connection.";
        private static readonly NLog.ILogger _logger = LogManager.GetCurrentClassLogger();

        private readonly IEnumerable<IPausable> _connections;
        private readonly ICountdownTimer _countdownTimer;
        private readonly ISettingsRepository _settingsRepository;
        private readonly ITimeProvider _timeProvider;
        private readonly AsyncLock _asyncLock = new AsyncLock();
        private readonly IEventAggregator _eventAggregator;
        private readonly IAnalyticsLogger _analyticsLogger;

        /// <summary>
        /// Set on each enable attempt, and used later by the disable path and by the EXITING
        /// handler.
        /// </summary>
        private IPausable _activeConnection = null;

        private PauseStates _state = PauseStates.Resumed;

        public PauseVpnHub(
            IEventAggregator eventAggregator,
            IEnumerable<IPausable> connections,                    
            ICountdownTimer countdownTimer, 
            ITimeProvider timeProvider,
            ISettingsRepository settingsRepository,
            IAnalyticsLogger analyticsLogger)
        {
            _connections = connections;
            // The handler goes onto every connection here, so a connection's state changes reach
            // the hub even before any pause starts.
            _connections.ForEach(a => a.VpnStateChanged += OnVpnStateChanged);            
            _timeProvider = timeProvider;
            _settingsRepository = settingsRepository;
            _analyticsLogger = analyticsLogger;

            _countdownTimer = countdownTimer;
            _countdownTimer.OnCompleted += OnTimerCompleted;
            _countdownTimer.OnCountdownChange += OnTimerCountdownChange;

            _eventAggregator = eventAggregator;
            _eventAggregator.Subscribe(this, true);

            SetState(PauseStates.Resumed).Forget();
        }

        public async Task EnablePauseAsync(TimeSpan duration)
        {
            _logger.Info("Enabling vpn pause...");
            using (await _asyncLock.LockAsync())
            {
                var isConnectionPaused = false;
                try
                {           
                    // IsPausing is set before the connection is asked to pause, so
                    // OnVpnStateChanged can turn a later CONNECTED report into Paused.
                    await SetState(PauseStates.IsPausing);

                    // The timer takes seconds, so a five-minute duration is passed as 300.
                    _countdownTimer.Start(duration.TotalSeconds);

                    // False means no connection was connected. The timer is stopped, the state
                    // goes back to Resumed and no end time is saved.
                    if (!await EnableConnectionPauseVpnAsync())
                    {
                        _countdownTimer.Stop();
                        await SetState(PauseStates.Resumed);
                        PublishPauseVpnFailed();

                        return;
                    }

                    // Tells the catch block whether the connection has already been handed the
                    // pause.
                    isConnectionPaused = true;

                    // Stored end is now plus duration in UTC, so 10:00 with 15 minutes is saved as
                    // 10:15.
                    await _settingsRepository.SavePauseVpnEnd(_timeProvider.NowUtc().Add(duration));
                }
                catch (Exception e)
                {                    
                    _logger.Error(e, PauseVpnErrorMessage);
                    // Once the connection has taken the pause, the timer stays on to resume it.
                    if (!isConnectionPaused)
                    {
                        _countdownTimer.Stop();
                        await SetState(PauseStates.Resumed);
                    }
                    PublishPauseVpnFailed();
                }
            }
        }

        public async Task DisablePauseAsync()
        {
            _logger.Info("Disabling vpn pause...");
            using (await _asyncLock.LockAsync())
            {
                try
                {
                    await CompletePauseVpnAsync();
                }
                catch (System.ComponentModel.Win32Exception e)
                {
                    _logger.Error(e, "Error on disabling pause VPN.");
                    _analyticsLogger.Error(e);
                    // CompletePauseVpnAsync has already published a ResumedOn state by this point,
                    // so setting Paused here publishes again and reports that the pause is still
                    // on.
                    await SetState(PauseStates.Paused);
                    PublishPauseVpnFailed();
                }
                catch (Exception e)
                {
                    _logger.Error(e, "Error on disabling pause VPN.");
                    await SetState(PauseStates.Paused);
                    PublishPauseVpnFailed();
                }
            }
        }


        /// <summary>
        /// Takes no lock of its own; it is reached from the disable path, which already holds the
        /// lock. forcePause republishes Resumed even when the state is already Resumed.
        /// </summary>
        public async Task CancelPause(bool forcePause = false)
        {
            _logger.Info("Canceling vpn pause...");
            try
            {
                _countdownTimer.Stop();
                await SetState(PauseStates.Resumed, forcePause);
                // Null clears the stored pause end.
                await _settingsRepository.SavePauseVpnEnd(null);
            }
            catch (Exception e)
            {
                _logger.Error(e, "Error on canceling pause VPN.");
                PublishPauseVpnFailed();
            }
        }

        private async Task<bool> EnableConnectionPauseVpnAsync()
        {
            _activeConnection = GetActiveConnectionAsync();
            if (_activeConnection == null)
            {
                return false;
            }

            // Removing before adding leaves this handler on the active connection once, whether
            // the constructor's subscription is still there or the EXITING handler has removed it.
            _activeConnection.VpnStateChanged -= OnVpnStateChanged;
            _activeConnection.VpnStateChanged += OnVpnStateChanged;
            await _activeConnection.EnablePauseAsync();
            return true;
        }

        private async Task DisableConnectionPauseVpnAsync()
        {
            if (_activeConnection != null)
            {
                await _activeConnection.DisablePauseAsync();
            }
            else
            {
                _logger.Error("Can't find an active connection do disable pause VPN");
            }

            // Runs even without an active connection, so the timer, state and stored end are reset
            // either way.
            await CancelPause();
        }

        private async Task SetState(PauseStates state, bool force = false)
        {
            if (_state == state && !force)
            {
                return;
            }

            _state = state;
            await _eventAggregator.PublishAsync(new PauseStateChanged { State = _state }, CancellationToken.None);
        }

        private async Task CompletePauseVpnAsync(bool isTimerElapsed = false)
        {
            // Subscribers first see the reason the pause ended, and then plain Resumed once
            // CancelPause runs.
            var completedState = isTimerElapsed ? PauseStates.ResumedOnDurationElapsed : PauseStates.ResumedOnUserInput;
            await SetState(completedState);
            await DisableConnectionPauseVpnAsync();
        }

        private IPausable GetActiveConnectionAsync()
        {
            // SingleOrDefault returns null when no connection is connected and throws when more
            // than one is; EnablePauseAsync catches that throw.
            return _connections.SingleOrDefault(a => a.IsConnected());
        }

        /// <summary>
        /// Async void, so exceptions are caught here because no caller awaits this handler.
        /// </summary>
        private async void OnTimerCompleted(object sender, EventArgs e)
        {
            try
            {
                await CompletePauseVpnAsync(true);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Error while trying complete pause");
            }
        }

        private async void OnTimerCountdownChange(object sender, CountdownChanged args)
        {
            // Passes the timer's seconds left to subscribers on each countdown change.
            await _eventAggregator.PublishAsync(new PauseVpnCountdownUpdated { CountdownInSeconds = args.SecondsLeft }, CancellationToken.None);
        }

        private async void OnVpnStateChanged(OpenVpnDetailedState vpnState)
        {
            // CONNECTED during IsPausing is taken as the connection having entered its paused
            // state.
            if (_state == PauseStates.IsPausing && vpnState == OpenVpnDetailedState.CONNECTED)
            {
                await SetState(PauseStates.Paused);
                return;
            }
            // EXITING at any point other than Resumed ends the pause locally: the timer is stopped
            // and the handler is removed from the active connection until the next enable adds it
            // back.
            if (_state != PauseStates.Resumed && vpnState == OpenVpnDetailedState.EXITING)
            {
                _countdownTimer.Stop();
                await SetState(PauseStates.Resumed);
                if (_activeConnection != null)
                {
                    _activeConnection.VpnStateChanged -= OnVpnStateChanged;
                }
            }
        }

        private void PublishPauseVpnFailed()
        {
            // Not awaited, so callers, including the catch blocks, continue without waiting for
            // subscribers.
            _eventAggregator.PublishAsync(new PauseVpnErrorOccurred { ErrorMessage = PauseVpnErrorMessage }, CancellationToken.None);
        }
    }
}
