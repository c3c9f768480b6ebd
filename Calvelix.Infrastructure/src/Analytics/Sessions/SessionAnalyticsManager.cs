/*
 * Periodically uploads stored session analytics and removes what the server accepts. A timer built
 * in the constructor fires every SyncInterval. On each tick TryToGetAnalyticsEntries reads the
 * oldest user rating entry and the oldest VPN session entry from storage, and deletes a session
 * entry that fails validation instead of yielding it. Yielded entries whose Id matches the
 * tracker's current SessionId are dropped, and the rest go one by one to SendAnalytics.
 * SendAnalytics deletes an entry only after the client reports success, so a failed upload is
 * offered again on a later tick.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading.Tasks;
using NLog;
using Calvelix.API.Analytics.Clients;
using Calvelix.API.Analytics.Models;
using Calvelix.Domain.Analytics.Sessions;
using Calvelix.Utilities.Reactive;
using Calvelix.Utilities.Reactive.Scheduling;
using Calvelix.Utilities.Windows.Analytics;

namespace Calvelix.Infrastructure.Analytics.Sessions
{
    public class SessionAnalyticsManager
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        
        private readonly ISessionAnalyticsApiClient _sessionClient;
        private readonly IAnalyticsDataStorage _analyticsData;
        private readonly ISessionAnalyticsTracker _sessionAnalytics;
        private readonly SessionAnalyticsOptions _options;
        private readonly IAnalyticsLogger _analyticsLogger;


        public SessionAnalyticsManager(ISessionAnalyticsApiClient sessionClient,
                                       IAnalyticsDataStorage analyticsData,
                                       SessionAnalyticsOptions options,
                                       ISessionAnalyticsTracker sessionAnalytics,
                                       IAnalyticsLogger analyticsLogger,
                                       ISchedulerProvider schedulerProvider)
        {
            _sessionClient = sessionClient;
            _analyticsData = analyticsData;
            _sessionAnalytics = sessionAnalytics;
            _analyticsLogger = analyticsLogger;
            // _options must be assigned before StartAnalyticsSync runs, because the timer reads
            // SyncInterval from it during construction.
            _options = options;
            StartAnalyticsSync(schedulerProvider);
        }

        private void StartAnalyticsSync(ISchedulerProvider schedulerProvider)
        {
            // SelectMany flattens each tick's zero, one or two entries into the stream. The filter
            // keeps the session that the tracker is still recording from being uploaded while it
            // is in progress.
            Observable.Interval(_options.SyncInterval, schedulerProvider.GetForTimeBaseOperations())
                      .SelectMany(tick => TryToGetAnalyticsEntries())
                      .Where(entry => entry != null && !IsCurrentSessionEntry(entry))
                      .SubscribeSafeAsync(SendAnalytics);
        }

        private async Task SendAnalytics(SessionAnalytics entry)
        {
            try
            {
                // Each upload gets its own token that cancels after SessionSyncTimeout, and the
                // source is disposed when the try block exits.
                using var source = new System.Threading.CancellationTokenSource(_options.SessionSyncTimeout);
                var result = await _sessionClient.SendAnalytics(entry, source.Token);
                // A false result keeps the entry in storage, so the next tick offers it again.
                if (result)
                {
                    DeleteAnalyticsEntry(entry);
                }
            }
            catch (Exception e)
            {
                _logger.Error(e, "Failed to synchronize VPN session.");
            }
        }

        /// <summary>
        /// Lazy iterator: the storage reads, and the deletion of an invalid session, happen only as
        /// the stream enumerates it once per tick. The rating entry is yielded before the session
        /// entry.
        /// </summary>
        private IEnumerable<SessionAnalytics> TryToGetAnalyticsEntries()
        {
            var userRatingEntry = GetUserRatingAnalyticsEntry();
            if (userRatingEntry != null)
            {
                yield return userRatingEntry;
            }

            var sessionEntry = GetSessionAnalyticsEntry();
            // A session entry that is present but invalid is removed rather than sent, so it does
            // not come back as the oldest entry on every later tick.
            if (sessionEntry != null && IsVpnSessionEntryValid(sessionEntry))
            {
                yield return sessionEntry;
            }
            else if (sessionEntry != null)
            {
                DeleteInvalidVpnSession(sessionEntry);
            }
        }

        private SessionAnalytics GetSessionAnalyticsEntry()
        {
            // A storage failure becomes null, so one bad read skips this entry type for the tick
            // instead of faulting the timer stream.
            try
            {
                return _analyticsData.GetOldestSessionAnalyticsEntry();
            }
            catch (Exception e)
            {
                _logger.Error(e, "Failed to get oldest session analytics entry.");
                LogEvent("Vpn_Session_FailedToGetOldestSessionObject", e);
                return null;
            }
        }

        private UserRatingAnalytics GetUserRatingAnalyticsEntry()
        {
            try
            {
                return _analyticsData.GetOldestUserRatingAnalyticsEntry();
            }
            catch (Exception e)
            {
                _logger.Error(e, "Failed to get oldest user rating analytics entry.");
                LogEvent("Vpn_Session_FailedToGetOldestSessionObject", e);
                return null;
            }
        }

        private void DeleteInvalidVpnSession(SessionAnalytics entry)
        {
            try
            {
                DeleteAnalyticsEntry(entry);
                LogEvent("Vpn_Session_DeletedInvalidSessionObject");
            }
            catch (Exception e)
            {
                _logger.Error(e, "Failed to delete invalid VPN session analytics entry.");
                LogEvent("Vpn_Session_FailedToDeleteInvalidSessionObject", e);
            }
        }

        private void DeleteAnalyticsEntry(SessionAnalytics entry)
        {
            // Dispatches on the runtime type to the matching delete call; any other
            // SessionAnalytics subtype is left in storage.
            switch (entry)
            {
                case VpnSessionAnalytics vpnSession:
                    _analyticsData.DeleteSessionAnalytics(vpnSession.Id);
                    break;
                case UserRatingAnalytics ratingSession:
                    _analyticsData.DeleteUserRatingAnalytics(ratingSession.Id);
                    break;
                default:
                    return;
            }
        }

        private bool IsCurrentSessionEntry(SessionAnalytics entry) => _sessionAnalytics.SessionId == entry.Id;
        private void LogEvent(string eventName) => _analyticsLogger.Event(eventName);
        /// <summary>
        /// Records the failure twice: as a named event carrying the exception text under the
        /// Exception property, and as an error on the analytics logger.
        /// </summary>
        private void LogEvent(string eventName, Exception exception)
        {
            _analyticsLogger.Event(eventName, new PropertyDictionary {{"Exception", exception.ToString()}});
            _analyticsLogger.Error(exception);
        }

        /// <summary>
        /// Only a VpnSessionAnalytics with a non-blank Platform counts as valid. For example, a
        /// Platform of null or " " is rejected, and a rating entry passed here returns false.
        /// </summary>
        private static bool IsVpnSessionEntryValid(SessionAnalytics analytics)
        {
            if (!(analytics is VpnSessionAnalytics entry))
            {
                return false;
            }

            return !string.IsNullOrWhiteSpace(entry.Platform);
        }
    }
}
