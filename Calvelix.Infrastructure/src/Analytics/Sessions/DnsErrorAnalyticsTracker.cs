/*
 * Counts DNS resolution attempts and failures for each session from message-bus events and records
 * the details of the latest failure. Both counters are reset on session start, and each event
 * writes the current running total rather than a delta.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Analytics.Sessions;
using Calvelix.Domain.Analytics.Sessions.Events;
using Calvelix.Utilities.Timing;

namespace Calvelix.Infrastructure.Analytics.Sessions
{
    public class DnsErrorAnalyticsTracker : AnalyticsTracker,
        IHandle<DnsResolutionAttempt>,
        IHandle<DnsResolutionError>
    {
        private readonly ITimeProvider _timeProvider;

        /// <summary>
        /// Kept apart from the attempt count; nothing checks that failures stay at or below the
        /// total.
        /// </summary>
        private int _totalCount;
        private int _totalFailedCount;

        public DnsErrorAnalyticsTracker(
            IAnalyticsDataStorage analyticsStorage,
            ISessionAnalyticsTracker sessionAnalyticsTracker,
            ITimeProvider timeProvider)
            : base(analyticsStorage, sessionAnalyticsTracker)
        {
            _timeProvider = timeProvider;
        }

        public Task HandleAsync(DnsResolutionAttempt message, CancellationToken cancellationToken)
        {
            // Each attempt message adds one and writes the new total at once.
            _totalCount++;
            UpdateSessionAnalytics(a => { a.DnsResolutionTotalCount = _totalCount; });
            return Task.CompletedTask;
        }

        public Task HandleAsync(DnsResolutionError message, CancellationToken cancellationToken)
        {
            _totalFailedCount++;

            UpdateSessionAnalytics(a =>
            {
                a.DnsResolutionFailedCount = _totalFailedCount;
                // The error enum is turned into a fixed lowercase string.
                a.LastDnsErrorCode = MakeUserFriendlyErrorCode(message.Error);
                // All last-error fields are overwritten together, so they always describe the same
                // failure.
                a.LastDnsErrorHostname = message.HostName;
                a.LastDnsErrorProtocol = message.Protocol;
                a.LastDnsErrorServer = message.Server;
                a.LastDnsErrorUnix = _timeProvider.NowUtcWithOffset().ToUnixTimeMilliseconds();
            });
            return Task.CompletedTask;
        }

        protected override void HandleSessionStart(AnalyticsSessionStarted message)
        {
            // Reset at session start, so counts cover only the current session.
            _totalCount = 0;
            _totalFailedCount = 0;
        }

        /// <summary>
        /// Maps the two known DnsError values to fixed names; any other value is reported as
        /// "unknown", which loses the detail.
        /// </summary>
        private static string MakeUserFriendlyErrorCode(DnsError error)
        {
            switch (error)
            {
                case DnsError.ZeroResultsResolved:
                    return "zero_results_resolved";
                case DnsError.AccessDenied:
                    return "access_denied";
                default:
                    return "unknown";
            }
        }
    }
}
