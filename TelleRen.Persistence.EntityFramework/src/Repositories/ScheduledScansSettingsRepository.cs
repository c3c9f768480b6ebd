/*
 * Exposes the startup flag of the single scheduled-scan settings row; both the getter and the
 * setter go through the base class, which first adds a default row if none is stored.
 */
using Microsoft.EntityFrameworkCore;
using TelleRen.Persistence.Contracts.Options;
using TelleRen.Persistence.Contracts.ScheduledScans;

namespace TelleRen.Persistence.EntityFramework.Repositories;

public class ScheduledScansSettingsRepository(PersistenceOptions persistenceOptions) : SettingsRepositoryBase<ScheduledScansSettings>(persistenceOptions),
    IScheduledScansSettingsRepository
{
    public async Task<bool?> GetShouldEnableScheduledScansOnStartup()
    {
        return (await GetSettings()).ShouldEnableScheduledScansOnStartUp;
    }

    public async Task SetShouldEnableScheduledScansOnStartup(bool shouldEnable)
    {
        await UpdateSettings(s => s.SetProperty(p => p.ShouldEnableScheduledScansOnStartUp, shouldEnable));
    }
}
