/*
 * Records analytics for VPN sessions by reacting to messages from the Caliburn.Micro event
 * aggregator. A start or connect message opens a statistics record in the repository under a
 * session id kept in SessionId. Pause, shutdown and deliberate disconnect messages close it again
 * through FinishSession. Opening and closing also publish session-started, before-finished and
 * finished analytics messages. LAN visibility, pause state and whether the session reached
 * Connected are kept in fields between messages, so the order in which messages arrive decides
 * which session gets closed and how.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using NLog;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Analytics.EventsParameters.VpnEvents;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Events;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Infrastructure.SoftwareDefinedNetwork;
using Calvelix.Persistence.Contracts;
using Calvelix.Persistence.Contracts.VpnSessionAnalytics;
using Calvelix.ServiceContracts.PauseVpn;
using Calvelix.Utilities;
using Calvelix.Utilities.Timing;
using Calvelix.Vpn.VpnSessionStatistics.Messages;
using Calvelix.VPN.VpnSessionStatistics.Mappers;

namespace Calvelix.Vpn.VpnSessionStatistics.Trackers
{
    using VpnSessionStatistics = Calvelix.Persistence.Contracts.VpnSessionAnalytics.VpnSessionStatistics;

    public class SessionAnalyticsTracker : ISessionAnalyticsTracker,
        IHandle<VpnSessionStarting>,
        IHandle<VpnStateChanged>,
        IHandle<LocalNetworkVisibilityChanged>,
        IHandle<PauseVpnState>,
        IHandle<VpnStateSynchronized>,
        IHandle<VpnSessionEndedByShutDown>
    {
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

        private readonly IEventAggregator _eventAggregator;
        private readonly IVpnSessionAnalyticsRepository _vpnStatisticsRepository;
        private readonly IAnalyticsController _analyticsController;
        private readonly IUserSettingsStorage _userSettingsStorage;
        private readonly ITimeProvider _timeProvider;
        private readonly ISdnUnitProvider _sdnUnitProvider;

        /// <summary>
        /// Set by LAN visibility messages and read only when a new statistics record is built, so a
        /// later change does not alter a session that already exists.
        /// </summary>
        private bool _isLanInvisible;
        /// <summary>
        /// Becomes true only after a Connected state is handled, and is reset whenever a session
        /// starts or finishes; a disconnect while it is false is reported as canceled.
        /// </summary>
        private bool _isConnected;
        private PauseStates _pauseState;

        public SessionAnalyticsTracker(
            IEventAggregator eventAggregator,
            IVpnSessionAnalyticsRepository vpnStatisticsRepository,
            IAnalyticsController analyticsController,
            IUserSettingsStorage userSettingsStorage,
            ITimeProvider timeProvider,
            ISdnUnitProvider sdnUnitProvider)
        {
            _eventAggregator = eventAggregator;
            _vpnStatisticsRepository = vpnStatisticsRepository;
            _analyticsController = analyticsController;
            _userSettingsStorage = userSettingsStorage;
            _timeProvider = timeProvider;
            _sdnUnitProvider = sdnUnitProvider;
        }

        /// <summary>
        /// The id of the session now being tracked, or null after FinishSession; every repository
        /// update and analytics message uses this value.
        /// </summary>
        public string SessionId { get; private set; }

        public Task HandleAsync(LocalNetworkVisibilityChanged message, CancellationToken cancellationToken)
        {
            _isLanInvisible = !message.IsVisible;
            return Task.CompletedTask;
        }

        public async Task HandleAsync(PauseVpnState message, CancellationToken cancellationToken)
        {
            // The old state must be compared before it is overwritten below: only a change from
            // Pausing to Disabled ends the session, with the Pause label.
            if (_pauseState == PauseStates.Pausing && message.State == PauseStates.Disabled)
            {
                await FinishSession(ConnectionChangeIntent.Pause, false, _timeProvider.NowUtc());
            }

            _pauseState = message.State;
        }

        public async Task HandleAsync(VpnSessionEndedByShutDown message, CancellationToken cancellationToken)
        {
            // The shutdown message names its session, so SessionId is replaced before finishing,
            // and the message's own ShutDownAt time is used instead of the current time.
            SessionId = message.SessionId.ToString();
            await FinishSession(ConnectionChangeIntent.ShutDown, false, message.ShutDownAt);
        }

        public async Task HandleAsync(VpnSessionStarting message, CancellationToken cancellationToken)
        {
            // Failures while starting are logged and swallowed here, unlike the other handlers,
            // which let exceptions reach the caller.
            try
            {
                await StartNewSession(message.SessionId.ToString(), message.CreatedAt, message.AnalyticsLabel);
            }
            catch (Exception e)
            {
                _logger.Error(e, "Failed to start new session");
            }
        }

        public async Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
        {
            switch (message.State)
            {
                case VpnState.Connected:
                    // A Connected state reached straight from Disconnected is ignored here.
                    if (message.PreviousState != VpnState.Disconnected)
                    {
                        await HandleVpnConnected(message);
                    }

                    break;
                case VpnState.Disconnected:
                    // Only a deliberate disconnect closes the session; a disconnect that enables
                    // pause, or one whose reason is ReconnectAfterDrop, keeps the session open.
                    if (message.IsDoneWithIntent && !message.EnablingPause &&
                        message.ConnectionReason != ConnectionReason.ReconnectAfterDrop)
                    {
                        await HandleVpnDisconnected(message);
                    }

                    break;
            }
        }

        public Task HandleAsync(VpnStateSynchronized message, CancellationToken cancellationToken)
        {
            // Adopts the session id without creating a record or publishing anything.
            SessionId = message.SessionId.ToString();
            return Task.CompletedTask;
        }

        private async Task HandleVpnConnected(VpnStateChanged message)
        {
            // If the id equals SessionId, StartNewSession does nothing, so reconnecting within the
            // same session only marks it connected.
            await StartNewSession(message.SessionId.ToString(), _timeProvider.NowUtc(), message.AnalyticsLabel);
            _isConnected = true;

            // The SDN unit is looked up only when the message carries a location, and the record
            // is updated only when a unit is found.
            string sdnUnit = message.Location.HasValue ? _sdnUnitProvider.GetSdnUnit(message.Location.Value) : null;
            if (sdnUnit != null)
            {
                await _vpnStatisticsRepository.UpdateStatistics(
                    SessionId,
                    a => a.SdnUnit = sdnUnit);
            }
        }

        private async Task HandleVpnDisconnected(VpnStateChanged message)
        {
            bool isCanceled = !_isConnected;
            await FinishSession(message.AnalyticsLabel, isCanceled, _timeProvider.NowUtc());
        }

        /// <summary>
        /// Does nothing when the id is already the current one. For a new id, the old session is
        /// finished first, but only if one exists and pause is Disabled. Then the new id is adopted
        /// and, if the repository has no record for it, a record is added and the start is
        /// announced.
        /// </summary>
        private async Task StartNewSession(string sessionId, DateTimeOffset createdAt,
            ConnectionChangeIntent analyticsLabel)
        {
            if (SessionId != sessionId)
            {
                if (ShouldEndCurrentSession())
                {
                    // The old session is closed with the label of the new start, and the close
                    // time is now rather than the new session's createdAt.
                    await FinishSession(analyticsLabel, false, _timeProvider.NowUtc());
                }

                SessionId = sessionId;
                _isConnected = false;

                if (!await _vpnStatisticsRepository.SessionExists(sessionId))
                {
                    var model = await CreateSessionStats(sessionId, createdAt);
                    await _vpnStatisticsRepository.AddStatistics(model);
                    NotifySessionStarted(sessionId, createdAt, analyticsLabel);
                    return;
                }
            }
        }

        private bool ShouldEndCurrentSession()
        {
            // While pause is in any state other than Disabled, switching ids leaves the old
            // session open, because the pause handler closes it.
            return !string.IsNullOrWhiteSpace(SessionId) && _pauseState == PauseStates.Disabled;
        }

        private async Task<VpnStatisticsModel<VpnSessionStatistics>> CreateSessionStats(string sessionId,
            DateTimeOffset createdAt)
        {
            var settings = await _userSettingsStorage.GetUserSettings();
            var type = settings.VpnProtocolType;

            // IsIncomplete stays true until FinishSession clears it. The protocol comes from the
            // user settings read at creation time.
            return new VpnStatisticsModel<VpnSessionStatistics>
            {
                SessionId = sessionId,
                State = VpnStatisticsState.InProgress,
                CreatedOn = createdAt.UtcDateTime,
                Data = new VpnSessionStatistics
                {
                    SessionId = sessionId,
                    Protocol = VpnProtocolMapper.ToAnalyticsProtocol(type),
                    IsInvisibleOnLan = _isLanInvisible,
                    IsIncomplete = true,
                    Platform = "windows",
                }
            };
        }

        private async Task FinishSession(ConnectionChangeIntent analyticsLabel, bool isCanceled,
            DateTimeOffset sessionFinishedAt)
        {
            // Published while SessionId still names the closing session, so handlers of the
            // before-finished message can still see it.
            await NotifyBeforeSessionEnded(SessionId, analyticsLabel, sessionFinishedAt);

            var sessionId = SessionId;
            // SessionId and the connected flag are cleared before the remaining awaits, so
            // messages handled meanwhile are not attributed to the closing session.
            SessionId = null;
            _isConnected = false;

            await _vpnStatisticsRepository.UpdateStatistics(
                sessionId,
                a => a.IsIncomplete = false);

            await NotifySessionEnded(sessionId, analyticsLabel, sessionFinishedAt, isCanceled);

            // The record is moved to the ready state last, after the finished message, and with a
            // new timestamp rather than sessionFinishedAt.
            var updatedAt = _timeProvider.NowUtc();
            await _vpnStatisticsRepository.UpdateStatisticsStateToReady(sessionId, updatedAt);
        }

        private async Task NotifyBeforeSessionEnded(
            string sessionId,
            ConnectionChangeIntent analyticsLabel,
            DateTimeOffset finishedAt)
        {
            await _eventAggregator.PublishOnCurrentThreadAsync(new AnalyticsSessionBeforeFinished
            {
                SessionId = sessionId,
                AnalyticsLabel = analyticsLabel.ToDescription(),
                FinishedAt = finishedAt,
            });
        }

        private void NotifySessionStarted(string sessionId, DateTimeOffset createdAt, ConnectionChangeIntent analyticsLabel)
        {
            // Publishing runs on a thread-pool task that is not awaited, so StartNewSession
            // returns without waiting for handlers of the started message.
            Task.Run(async () =>
            {
                await _eventAggregator.PublishOnCurrentThreadAsync(new AnalyticsSessionStarted
                {
                    SessionId = sessionId,
                    CreatedAt = createdAt,
                    AnalyticsLabel = analyticsLabel.ToDescription(),
                });
            });
        }

        private async Task NotifySessionEnded(
            string sessionId,
            ConnectionChangeIntent analyticsLabel,
            DateTimeOffset finishedAt,
            bool isCanceled)
        {
            await _eventAggregator.PublishOnCurrentThreadAsync(new AnalyticsSessionFinished
            {
                SessionId = sessionId,
                AnalyticsLabel = analyticsLabel.ToDescription(),
                FinishedAt = finishedAt,
                IsCanceled = isCanceled,
            });
        }
    }
}
