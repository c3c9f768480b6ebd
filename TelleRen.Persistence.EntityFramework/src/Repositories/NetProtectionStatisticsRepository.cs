/*
 * Keeps a running total of blocked malicious websites in one settings record. Reads load the
 * record and return the count. Increase and reset load the record, change the count in memory and
 * pass it to SaveUpdated, so each change is a read followed by a write.
 */
using TelleRen.Persistence.Contracts.NetProtection;
using TelleRen.Persistence.Contracts.Options;

namespace TelleRen.Persistence.EntityFramework.Repositories;

public class NetProtectionStatisticsRepository : SettingsRepositoryBase<NetProtectionStatistics>, INetProtectionStatisticsRepository
{
    public NetProtectionStatisticsRepository(PersistenceOptions options) : base(options)
    {
    }

    public async Task<int> GetMaliciousWebsitesBlockedCount()
    {
        NetProtectionStatistics statistics = await GetSettings();
        return statistics!.TotalMaliciousWebsitesBlocked;
    }

    public async Task IncreaseMaliciousWebsitesBlockedCountBy(int byCount)
    {
        NetProtectionStatistics statistics = await GetSettings().ConfigureAwait(continueOnCapturedContext: false);
        // byCount is added without a range check, so a negative value lowers the total; for
        // example, 10 with byCount 3 stores 13.
        statistics!.TotalMaliciousWebsitesBlocked += byCount;
        await SaveUpdated(statistics).ConfigureAwait(continueOnCapturedContext: false);
    }

    public async Task ResetMaliciousWebsitesBlockedCount()
    {
        NetProtectionStatistics statistics = await GetSettings().ConfigureAwait(continueOnCapturedContext: false);
        statistics!.TotalMaliciousWebsitesBlocked = 0;
        await SaveUpdated(statistics).ConfigureAwait(continueOnCapturedContext: false);
    }
}
