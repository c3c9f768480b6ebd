/*
 * Starts two adapter detectors at once, the primary and the legacy one, with the same retry count
 * and token, and returns the first successful result. If neither succeeds, it returns a "not
 * found" failure. After the winner is known, it records how long detection took and each
 * detector's state in a log line and an analytics event. The slower detector's task is not awaited
 * further, so its outcome at that moment is reported, often as Unknown. Exceptions anywhere are
 * turned into a failed Result.
 */
using FluentResults;
using NLog;
using Calvelix.Service.VPN.Wireguard.Options;
using Calvelix.Utilities;
using Calvelix.Utilities.Timing;
using Calvelix.Utilities.Windows.Analytics;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.Service.VPN.Wireguard
{
    public class WireguardConnectionDetectorComposite : IWireguardConnectionDetector
    {
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

        private readonly IWireguardConnectionDetector _connectionDetector;
        private readonly IWireguardConnectionDetector _connectionDetectorLegacy;
        private readonly IAnalyticsLogger _analyticsLogger;
        private readonly ITimeProvider _timeProvider;
        private readonly WireguardOptions _wireguardOptions;

        public WireguardConnectionDetectorComposite(IWireguardConnectionDetector connectionDetector, IWireguardConnectionDetector connectionDetectorLegacy, IAnalyticsLogger analyticsLogger, ITimeProvider timeProvider, WireguardOptions wireguardOptions)
        {
            _connectionDetector = connectionDetector;
            _connectionDetectorLegacy = connectionDetectorLegacy;
            _wireguardOptions = wireguardOptions;
            _timeProvider = timeProvider;
            _analyticsLogger = analyticsLogger;
        }

        public async Task<Result> WaitForNetworkAdapter(int? retryCount = null, CancellationToken cancellationToken = default)
        {
            try
            {
                // Resolved once here so both detectors get the same explicit count.
                retryCount ??= _wireguardOptions.DefaultAvailabilityCheckRetryCount;

                var startedAt = _timeProvider.NowUtc();
                var optimizedAdapterDetectionTask = _connectionDetector.WaitForNetworkAdapter(retryCount, cancellationToken);
                var defaultAdapterDetectionTask = _connectionDetectorLegacy.WaitForNetworkAdapter(retryCount, cancellationToken);

                // Yields the winning task, meaning the first whose Result is a success, or a task
                // that falls back to the failure result when both fail.
                var completedTask = await TaskExtension.FirstSuccessfulTask(
                    new[] { optimizedAdapterDetectionTask, defaultAdapterDetectionTask },
                    isSuccess: result => result.IsSuccess,
                    whenAllTasksFailed: _ => Task.FromResult(Result.Fail("Wireguard adapter not found")));

                // Duration covers only the time until a winner or the fallback, not until both
                // detectors finish.
                var endedAt = _timeProvider.NowUtc();
                var duration = endedAt - startedAt;

                // These snapshots are taken right after the winner. A detector still running is
                // reported as Unknown, not as its eventual outcome.
                var overallResult = await ToDetectionResult(completedTask);
                var newMethodResult = await ToDetectionResult(optimizedAdapterDetectionTask);
                var legacyMethodResult = await ToDetectionResult(defaultAdapterDetectionTask);

                LogDetectionResult(duration, overallResult, newMethodResult, legacyMethodResult);

                // The winning task has already completed, so awaiting it again returns its Result
                // at once.
                return await completedTask;
            }
            catch (Exception ex)
            {
                // Reached also when ToDetectionResult awaits a faulted task. In that case no
                // analytics event is sent.
                return Result.Fail(ex.Message);
            }
        }

        private void LogDetectionResult(TimeSpan duration, DetectionResult overallResult, DetectionResult newMethodResult, DetectionResult defaultMethodResult)
        {
            var isAvailable = overallResult == DetectionResult.Success;
            _logger.Info(isAvailable ? "WireGuard interface found" : "WireGuard interface not found");

            // Seconds are mapped to a range label instead of sending the exact duration.
            var elapsedTimeBucket = TimeRangeMapper.MapElapsedTimeToAdapterDetectionRange(duration.TotalSeconds);
            var analyticsProperties = new PropertyDictionary()
            {
                { "Duration", elapsedTimeBucket },
                { "OverallResult", overallResult.ToString() },
                { "NewDetectionMethodResult", newMethodResult.ToString() },
                { "LegacyDetectionMethodResult", defaultMethodResult.ToString() }
            };

            _analyticsLogger.Event("Vpn_Wireguard_AdapterDetectionResult", analyticsProperties);
        }

        private static async Task<DetectionResult> ToDetectionResult(Task<Result> task)
        {
            // IsCompleted is also true for canceled and faulted tasks, so this is true only for a
            // task still running.
            if (!(task.IsCanceled || task.IsCompleted || task.IsFaulted))
            {
                return DetectionResult.Unknown;
            }

            // Checked before awaiting so a canceled task yields Cancelled instead of throwing. A
            // faulted task falls through, and the await rethrows its exception.
            if (task.IsCanceled)
            {
                return DetectionResult.Cancelled;
            }

            var result = await task;
            return result.IsSuccess ? DetectionResult.Success : DetectionResult.Failed;
        }

        /// <summary>
        /// Member names are sent as analytics strings, so renaming them changes the reported data.
        /// </summary>
        private enum DetectionResult
        {
            Unknown,
            Success,
            Failed,
            Cancelled
        }
    }
}
