/*
 * Posts the latest scan outcome to the API for the current user and device: whether threats were
 * found, and the scan date. Finished manual scans are posted at once unless they failed to start.
 * Real-time protection threats, from ThreatAdded or from callers of
 * ReportRealtimeProtectionThreat, are posted after a configured delay. They are also skipped
 * unless enough time has passed since the last successful post. _lastReportTime holds that
 * throttle state, and errors are logged rather than thrown.
 */
using Caliburn.Micro;
using NLog;
using Calvelix.API.Clients;
using Calvelix.AntivirusService.Contracts.Scanning.Events;
using Calvelix.AntivirusService.Contracts.Scanning.Models;
using Calvelix.AntivirusService.Contracts.Threats.Events;
using Calvelix.Domain.Settings;
using Calvelix.Infrastructure.DeviceInfo.Provider;
using Calvelix.Utilities.Scheduling;
using Calvelix.Utilities.Timing;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace TelleRen.ThreatReporting
{
    public class ScanResultReporter : IScanResultReporter, IHandle<ManualScanFinished>, IHandle<ThreatAdded>
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        private readonly IAntivirusClient _antivirusClient;
        private readonly ScanResultReportingOptions _options;
        private readonly SettingsStorage _settingsStorage;
        private readonly ITimeProvider _timeProvider;
        private readonly IScheduler _scheduler;
        private readonly IDeviceInfoProvider _deviceInfoProvider;
        /// <summary>
        /// MinValue makes the first throttle check pass whatever the current time is.
        /// </summary>
        private DateTime _lastReportTime = DateTime.MinValue;

        public ScanResultReporter(IAntivirusClient antivirusClient, SettingsStorage settings, ITimeProvider timeProvider, IDeviceInfoProvider deviceInfoProvider, IScheduler scheduler, ScanResultReportingOptions options)
        {
            _antivirusClient = antivirusClient;
            _settingsStorage = settings;
            _timeProvider = timeProvider;
            _scheduler = scheduler;
            _deviceInfoProvider = deviceInfoProvider;
            _options = options;
        }

        public async Task HandleAsync(ManualScanFinished message, CancellationToken cancellationToken)
        {
            if (message.FailedToStart)
            {
                return;
            }

            // The scan date here comes from the system clock directly, not from the time provider.
            await PostScanResultToApi(message.AnyThreatsFound, DateTime.UtcNow);
        }

        public Task HandleAsync(ThreatAdded message, CancellationToken cancellationToken)
        {
            if (message.ScanType == ScanType.RealtimeProtection)
            {
                ReportRealtimeProtectionThreat(message.FoundTime);
            }
            return Task.CompletedTask;
        }

        public void ReportRealtimeProtectionThreat(DateTime scanDate)
        {
            // The throttle check runs when the scheduled callback executes, not now, so each call
            // schedules its own check.
            _scheduler.ExecuteAfter(TimeSpan.FromMinutes(_options.RealtimeScanReportDelayInMin), () =>
            {
                return PostScanResultToApiIfNeeded(scanDate);
            });
        }

        private async Task PostScanResultToApiIfNeeded(DateTime scanDate)
        {
            var now = _timeProvider.NowUtc();
            var reportDiff = now.Subtract(_lastReportTime);
            // Example: with MaxRealtimeScanReportDelayInMin 60 and a last posted scan date of
            // 10:00, a check at 10:30 gives 30 minutes and skips; at 11:05 it gives 65 and posts.
            if (reportDiff.TotalMinutes >= _options.MaxRealtimeScanReportDelayInMin)
            {
                await PostScanResultToApi(true, scanDate);
            }
        }

        private async Task PostScanResultToApi(bool hasThreats, DateTime scanDate)
        {
            try
            {
                var (userId, deviceId) = await GetUserInfo();
                // Each post gets its own 15-second timeout, separate from the handler's
                // cancellation token.
                await _antivirusClient.PostLatestScanInformation(userId, deviceId, hasThreats, scanDate, new CancellationTokenSource(TimeSpan.FromSeconds(15)).Token);

                // Stores the scan date, not the send time, so the throttle window counts from when
                // the threat was found. It is updated only after a successful post.
                _lastReportTime = scanDate;
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Failed to report scan results");
            }
        }

        private async Task<(string, string)> GetUserInfo()
        {
            var userOption = await _settingsStorage.GetUser();
            // With no stored user, the post still goes out, with an empty user id.
            var userId = userOption.HasValue ? userOption.Value.Id : string.Empty;
            var deviceId = await _deviceInfoProvider.GetDeviceId();
            return (userId, deviceId);
        }
    }

    /// <summary>
    /// Minutes to wait before a real-time threat check, and the minimum gap since the last posted
    /// scan date.
    /// </summary>
    public class ScanResultReportingOptions
    {
        public double RealtimeScanReportDelayInMin { get; set; }
        public int MaxRealtimeScanReportDelayInMin { get; set; }
    }
}
