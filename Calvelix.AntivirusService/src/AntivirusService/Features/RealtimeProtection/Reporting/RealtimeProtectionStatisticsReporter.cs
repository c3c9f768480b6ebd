/*
 * Caches the day's realtime-protection scanned-file count and the date it belongs to. Initialize
 * loads the last stored report from the repository. GetRefreshedStatistics resets the core
 * counters when the day changes and then reads the current count. GetStatistics returns the cached
 * values without refreshing. All three take the same async lock, so their reads and updates of the
 * cached state never interleave.
 */
using System;
using System.Threading.Tasks;
using NLog;
using Calvelix.AntivirusService.Features.RealtimeProtection.Reporting.Reports;
using TelleRen.Core.Contracts.RealtimeProtection;
using TelleRen.Persistence.Contracts.Reporting;
using Calvelix.Utilities;
using Calvelix.Utilities.Timing;

namespace Calvelix.AntivirusService.Features.RealtimeProtection.Reporting;

public class RealtimeProtectionStatisticsReporter : IRealtimeProtectionStatisticsReporter
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
    
    /// <summary>
    /// The lock guards _filesScannedCount and _reportDate across awaits, which a plain lock
    /// statement cannot do.
    /// </summary>
    private readonly AsyncLock _asyncLock = new();
    private readonly IRealtimeProtectionStatistics _realtimeProtectionStatistics;
    private readonly ITimeProvider _timeProvider;
    private readonly IReportRepository _reportRepository;
    
    private long _filesScannedCount;
    private DateTime _reportDate;

    public RealtimeProtectionStatisticsReporter(
        IReportRepository reportRepository, 
        ITimeProvider timeProvider, 
        IRealtimeProtectionStatistics realtimeProtectionStatistics)
    {
        _reportRepository = reportRepository;
        _realtimeProtectionStatistics = realtimeProtectionStatistics;
        _timeProvider = timeProvider;

        // The date starts as today and stays that way unless Initialize finds a stored report.
        _reportDate = timeProvider.Today();
    }

    public async Task Initialize()
    {
        using (await _asyncLock.LockAsync())
        {
            // When no report is stored, today's date and a zero count are kept.
            if (await _reportRepository.GetReport<RealtimeProtectionStatisticsReportModel>("RealtimeProtectionStatistics") is {} statistics)
            {
                _reportDate = statistics.ReportDate;
                _filesScannedCount = statistics.TotalFilesScanned;
            }
        }
    }

    public async Task<RealtimeProtectionStatisticsReport> GetRefreshedStatistics()
    {
        using (await _asyncLock.LockAsync())
        {
            try
            {
                // The reset runs before the count is read, so the first refresh on a new day
                // reports the reset counter rather than yesterday's total.
                await ResetIfTodayChanged();

                var coreStats = await _realtimeProtectionStatistics.GetScannedFilesCount();
                _filesScannedCount = (long)coreStats;
            }
            catch (Exception e)
            {
                _logger.Error(e, "Failed to refresh realtime statistics");
            }

            return new RealtimeProtectionStatisticsReport()
            {
                TotalFilesScanned = _filesScannedCount,
                ReportDate = _reportDate
            };
        }
    }

    public async Task<RealtimeProtectionStatisticsReport> GetStatistics()
    {
        using (await _asyncLock.LockAsync())
        {
            return new RealtimeProtectionStatisticsReport
            {
                TotalFilesScanned = _filesScannedCount,
                ReportDate = _reportDate
            };
        }
    }

    private async Task ResetIfTodayChanged()
    {
        var today = _timeProvider.Today();
        if (today == _reportDate)
            return;

        // The date is updated only after the reset completes. If the reset throws, the stored date
        // is unchanged and the next refresh tries again.
        await _realtimeProtectionStatistics.ResetStatistics();
        _reportDate = today;
    }
}
