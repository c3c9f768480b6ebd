/*
 * Holds three detail rows for the antivirus status page: the realtime protection state, the count
 * of files scanned by realtime protection, and the time since the last completed scan. On
 * activation it enables the statistics refresh manager and fetches the protection status once,
 * pushing the result through UpdateProtectionStatus. The parent status screen also calls that
 * method when protection status changes. Statistics report messages update only the scanned-files
 * count, and language changes refresh all three rows.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using TelleRen.ProtectionStatistics.Managers;
using TelleRen.Scan.Models;
using Calvelix.AntivirusService.Contracts.ProtectionStatus.Events;
using Calvelix.AntivirusService.Contracts.RealtimeProtection.Models;
using Calvelix.Application;
using Calvelix.Controls.CustomComponents;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Settings.Events;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Utilities;
using Calvelix.Utilities.Timing;

namespace TelleRen.Scan.ViewModels;

public class AntivirusStatusDetailsViewModel(
    IEventAggregator eventAggregator,
    IAnalyticsController analyticsController,
    IProtectionStatusClient protectionStatusClient,
    ITimeProvider timeProvider,
    IProtectionStatisticsRefreshManager statisticsRefreshManager)
    : AppScreen(eventAggregator, analyticsController),
        IHandle<ProtectionStatisticsReportChanged>,
        IHandle<LanguageChanged>
{
    public ProtectionDetailModel<RealtimeProtectionStatus> RealtimeProtectionStatusDetail { get; } = new();
    public ProtectionDetailModel<string> RealtimeProtectionScannedFilesDetail { get; } = new();
    public ProtectionDetailModel<TimeSpan?> DeviceScannedDetail { get; } = new();

    public Task HandleAsync(LanguageChanged message, CancellationToken cancellationToken)
    {
        RealtimeProtectionScannedFilesDetail.Refresh();
        RealtimeProtectionStatusDetail.Refresh();
        DeviceScannedDetail.Refresh();

        return Task.CompletedTask;
    }

    public Task HandleAsync(ProtectionStatisticsReportChanged message, CancellationToken cancellationToken)
    {
        // The count is formatted with the invariant culture, so its digits do not follow the UI
        // language. It is set with SetNeutral rather than SetValue, so no safety state is passed.
        RealtimeProtectionScannedFilesDetail.SetNeutral(message.TotalFilesScanned.ToString(CultureInfo.InvariantCulture));

        return Task.CompletedTask;
    }

    public void UpdateProtectionStatus(
        bool isRealtimeProtectionOn,
        RealtimeProtectionStatus realtimeProtectionStatus,
        bool isScanNeeded,
        DateTime? lastCompletedScanEndTime)
    {
        //REALTIME PROTECTION
        var safetyState = isRealtimeProtectionOn
            ? SafetyState.Safe
            : SafetyState.Unsafe;

        RealtimeProtectionStatusDetail.SetValue(realtimeProtectionStatus, safetyState);
        // These two rows are mutually exclusive. With protection on, the scanned-files count shows
        // and the status row hides; with it off, the reverse.
        RealtimeProtectionStatusDetail.IsVisible = !isRealtimeProtectionOn;
        RealtimeProtectionScannedFilesDetail.IsVisible = isRealtimeProtectionOn;

        //DEVICE SCANNED
        var timeSinceLastScan = lastCompletedScanEndTime.HasValue
            ? timeProvider.NowUtc() - lastCompletedScanEndTime.Value
            : default(TimeSpan?);

        var deviceScanSafetyState = isScanNeeded
            ? SafetyState.Unsafe
            : SafetyState.Safe;

        DeviceScannedDetail.SetValue(timeSinceLastScan, deviceScanSafetyState);
        DeviceScannedDetail.IsVisible = true;
    }

    internal override async Task ActivateAsync()
    {
        // The refresh manager is enabled before the status fetch. The detail update runs only
        // inside the OnSuccess callback of that fetch.
        await statisticsRefreshManager.Enable();
        (await protectionStatusClient.GetProtectionStatus()).OnSuccess(a =>
        {
            UpdateProtectionStatus(
                a.IsRealtimeProtectionOn,
                a.RealtimeProtectionStatus,
                a.IsScanNeeded,
                a.LastCompletedScanEndTime);
        });
    }

    internal override async Task DeactivateAsync(bool close)
    {
        // This undoes the Enable call made in ActivateAsync, and it runs before the base
        // deactivation.
        await statisticsRefreshManager.Disable();
        await base.DeactivateAsync(close);
    }
}
