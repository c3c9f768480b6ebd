/*
 * Stores engine version details in a single settings row through SettingsRepositoryBase.
 * GetEppEngineVersionDetails returns the whole entity from GetSettings, and
 * GetLastEngineReportTime returns one property of it. SetEppEngineVersionDetails writes into the
 * first stored row inside Execute and creates that row when none exists.
 */
using Microsoft.EntityFrameworkCore;
using TelleRen.Persistence.Contracts.Common;
using TelleRen.Persistence.Contracts.Options;

namespace TelleRen.Persistence.EntityFramework.Repositories;

public class EppEngineVersionDetailsRepository(PersistenceOptions persistenceOptions) : SettingsRepositoryBase<EppEngineVersionDetails>(persistenceOptions), IEppEngineVersionDetailsRepository
{
    public async Task<EppEngineVersionDetails> GetEppEngineVersionDetails()
    {
        return await GetSettings();
    }

    public async Task<DateTime?> GetLastEngineReportTime()
    {
        // Unlike the date getters in the other settings repositories, this one returns null rather
        // than DateTime.MinValue when no report time is stored.
        return (await GetSettings()).LastReportTime;
    }

    /// <summary>
    /// Copies four fields onto the stored row and never its Id. Passing an object with another Id
    /// still overwrites the single existing row.
    /// </summary>
    public async Task SetEppEngineVersionDetails(EppEngineVersionDetails eppEngineVersionDetails)
    {
        await Execute(async settings =>
        {
            var eppEngineDetails = await settings.FirstOrDefaultAsync() ?? new EppEngineVersionDetails();

            eppEngineDetails.EngineVersion = eppEngineVersionDetails.EngineVersion;
            eppEngineDetails.EppVersion = eppEngineVersionDetails.EppVersion;
            eppEngineDetails.LastReportTime = eppEngineVersionDetails.LastReportTime;
            eppEngineDetails.VdfVersion = eppEngineVersionDetails.VdfVersion;

            // Key 0 means the fallback entity was just created and must be added instead of
            // updated.
            if (eppEngineDetails.Id == 0)
            {
                await settings.AddAsync(eppEngineDetails);
            }
            else
            {
                settings.Update(eppEngineDetails);
            }
        });
    }
}
