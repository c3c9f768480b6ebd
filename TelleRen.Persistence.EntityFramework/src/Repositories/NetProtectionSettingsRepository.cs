/*
 * Stores whether net protection starts at startup in a single settings row. The value is read
 * through GetSettings and written inside Execute, which updates the first row or adds a new one.
 */
using Microsoft.EntityFrameworkCore;
using TelleRen.Persistence.Contracts.NetProtection;
using TelleRen.Persistence.Contracts.Options;

namespace TelleRen.Persistence.EntityFramework.Repositories;

public class NetProtectionSettingsRepository(PersistenceOptions persistenceOptions) : SettingsRepositoryBase<NetProtectionSettings>(persistenceOptions), INetProtectionSettingsRepository
{
    public async Task<bool?> GetShouldStartNetProtectionOnStartup()
    {
        // The stored value is nullable, but the setter writes only true or false, so null comes
        // from a row whose flag was never set through this class.
        return (await GetSettings()).ShouldStartNetProtectionOnStartUp;
    }

    public async Task SetShouldStartNetProtectionOnStartup(bool shouldStart)
    {
        await Execute(async settings =>
        {
            var netProtectionSettings = await settings.FirstOrDefaultAsync() ?? new NetProtectionSettings();

            netProtectionSettings.ShouldStartNetProtectionOnStartUp = shouldStart;

            if (netProtectionSettings.Id == 0)
            {
                await settings.AddAsync(netProtectionSettings);
            }
            else
            {
                settings.Update(netProtectionSettings);
            }
        });
    }
}
