/*
 * Builds the status response by first awaiting the updater and then the scan repository, one after
 * the other. It then reads the scanner's status synchronously and maps it to its external form.
 * The scan-needed flag compares the last completed scan's end time with the time provider's UTC
 * clock against a fixed seven-day threshold.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using TelleRen.Core.Contracts.RealtimeProtection;
using TelleRen.Persistence.Contracts.Scanning;
using Calvelix.AntivirusService.Features.ProtectionStatus.Models;
using Calvelix.AntivirusService.Features.ProtectionStatus.Updaters;
using Calvelix.AntivirusService.Features.RealtimeProtection.Mappers;
using Calvelix.Utilities.Timing;

namespace Calvelix.AntivirusService.Features.ProtectionStatus.Queries.Handlers;

/// <summary>
/// Copies the current status from the updater into a response, with the scanner's realtime status
/// and the last completed scan read from the scan repository.
/// </summary>
public class ProtectionStatusQueryHandler : IRequestHandler<ProtectionStatusQuery, ProtectionStatusQueryResponse>
{
    /// <summary>
    /// The comparison is strict. A scan that ended exactly seven days ago is not yet overdue, while
    /// one that ended seven days and one second ago is.
    /// </summary>
    private static readonly TimeSpan _scanNeededThreshold = TimeSpan.FromDays(7);
    private readonly IRealtimeProtectionScanner _realtimeProtectionScanner;
    private readonly ITimeProvider _timeProvider;
    private readonly IScanRepository _scanRepository;
    private readonly IProtectionStatusUpdater _protectionStatusManager;

    public ProtectionStatusQueryHandler(
        IRealtimeProtectionScanner realtimeProtectionScanner,
        ITimeProvider timeProvider,
        IScanRepository scanRepository,
        IProtectionStatusUpdater protectionStatusManager)
    {
        _realtimeProtectionScanner = realtimeProtectionScanner;
        _timeProvider = timeProvider;
        _scanRepository = scanRepository;
        _protectionStatusManager = protectionStatusManager;
    }

    public async Task<ProtectionStatusQueryResponse> Handle(ProtectionStatusQuery request, CancellationToken token)
    {
        var status = await _protectionStatusManager.GetProtectionStatus();
        var lastCompletedScanEndTime = await GetLastCompletedScanEndTime();

        return new ProtectionStatusQueryResponse
        {
            IsRealtimeProtectionOn = status.IsRealtimeProtectionOn,
            IsWebProtectionOn = status.IsWebProtectionOn,
            IsScheduledFullScanOn = status.IsScheduledFullScanOn,
            IsScheduledQuickScanOn = status.IsScheduledQuickScanOn,
            ProtectionState = status.ProtectionState,
            RealtimeProtectionStatus = _realtimeProtectionScanner.Status.ToExternal(),
            IsScanNeeded = IsScanNeeded(lastCompletedScanEndTime),
            LastCompletedScanEndTime = lastCompletedScanEndTime
        };
    }

    /// <summary>
    /// A scan is needed when none has completed, or the last one ended more than the threshold ago.
    /// </summary>
    private bool IsScanNeeded(DateTime? lastCompletedScanEndTime)
    {
        // DateTime subtraction ignores Kind, so EndDate must hold UTC for the seven-day check to
        // be accurate.
        return lastCompletedScanEndTime is null
               || _timeProvider.NowUtc() - lastCompletedScanEndTime.Value > _scanNeededThreshold;
    }

    private async Task<DateTime?> GetLastCompletedScanEndTime()
    {
        var scan = await _scanRepository.GetLastCompletedScan();
        // Returns null when no completed scan exists, which IsScanNeeded treats as needing a scan.
        return scan?.EndDate;
    }
}
