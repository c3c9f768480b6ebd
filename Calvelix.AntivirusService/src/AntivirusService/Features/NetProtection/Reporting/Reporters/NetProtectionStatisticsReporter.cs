/*
 * Keeps a monthly count of blocked malicious websites in memory, seeded once from a stored report
 * and refreshed from the statistics repository. Initialize loads the stored report,
 * GetRefreshedStatistics rolls the month over (resetting the repository count) and then re-reads
 * the count, and GetStatistics returns the cached values unchanged. All three take the same
 * AsyncLock, so the count and the report date are always read and changed together.
 */
using System;
using System.Threading.Tasks;
using NLog;
using Calvelix.AntivirusService.Features.NetProtection.Reporting.Models;
using TelleRen.Persistence.Contracts.NetProtection;
using TelleRen.Persistence.Contracts.Reporting;
using Calvelix.Utilities;
using Calvelix.Utilities.Timing;

namespace Calvelix.AntivirusService.Features.NetProtection.Reporting.Reporters
{
    public class NetProtectionStatisticsReporter : INetProtectionStatisticsReporter
    {
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

        private readonly ITimeProvider _timeProvider;
        private readonly INetProtectionStatisticsRepository _netProtectionStatisticsRepository;
        private readonly IReportRepository _reportRepository;
        private readonly AsyncLock _asyncLock = new AsyncLock();

        private int _websitesDetectedCount;
        private DateTime _reportDate;

        public NetProtectionStatisticsReporter(
            IReportRepository reportRepository,
            ITimeProvider timeProvider,
            INetProtectionStatisticsRepository netProtectionStatisticsRepository)
        {
            _reportRepository = reportRepository;
            _timeProvider = timeProvider;
            _netProtectionStatisticsRepository = netProtectionStatisticsRepository;
            // Starting at today means that, when no stored report exists, the first refresh in the
            // current month does not trigger a reset.
            _reportDate = timeProvider.Today();
        }

        public async Task Initialize()
        {
            using (await _asyncLock.LockAsync())
            {
                NetProtectionStatisticsModel? report = await _reportRepository.GetReport<NetProtectionStatisticsModel>("NetProtectionStatistics");

                // With no stored report the constructor's date and a zero count are kept.
                if (report != null)
                {
                    _reportDate = report.ReportDate;
                    _websitesDetectedCount = report.TotalMaliciousWebsitesBlocked;
                }
            }
        }

        public async Task<NetProtectionStatisticsReport> GetRefreshedStatistics()
        {
            using (await _asyncLock.LockAsync())
            {
                try
                {
                    // The rollover runs before the read so that in a new month the count is read
                    // after the repository reset rather than carrying last month's total.
                    await ResetIfMonthChanged();
                    _websitesDetectedCount = await _netProtectionStatisticsRepository.GetMaliciousWebsitesBlockedCount();
                }
                catch (Exception ex)
                {
                    // Failures are logged and swallowed, so the caller still gets the last known
                    // count and date instead of an exception.
                    _logger.Error(ex, "Failed to refresh net protection statistics");
                }

                return new NetProtectionStatisticsReport
                {
                    TotalMaliciousWebsitesBlocked = _websitesDetectedCount,
                    ReportDate = _reportDate
                };
            }
        }

        public async Task<NetProtectionStatisticsReport> GetStatistics()
        {
            using (await _asyncLock.LockAsync())
            {
                return new NetProtectionStatisticsReport
                {
                    TotalMaliciousWebsitesBlocked = _websitesDetectedCount,
                    ReportDate = _reportDate
                };
            }
        }

        private async Task ResetIfMonthChanged()
        {
            DateTime today = _timeProvider.Today();

            // Year is compared too, so a report date in March and a today in March of the
            // following year still counts as a new month.
            if (today.Month != _reportDate.Month || today.Year != _reportDate.Year)
            {
                // The repository is reset before the local fields change; if the reset throws, the
                // old date stays and the next refresh retries the rollover.
                await _netProtectionStatisticsRepository.ResetMaliciousWebsitesBlockedCount();

                _reportDate = today;
                _websitesDetectedCount = 0;
            }
        }
    }
}
