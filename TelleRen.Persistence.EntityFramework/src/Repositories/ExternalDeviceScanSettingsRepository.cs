/*
 * Holds two external device flags, a startup notification flag and a scan inclusion flag, in a
 * single settings row. Each getter reads its flag from GetSettings. Each setter loads the first
 * row inside Execute or creates one, sets only its own flag, and adds the row when its key is 0 or
 * updates it otherwise, so saving one flag keeps the other as stored.
 */
using Microsoft.EntityFrameworkCore;
using TelleRen.Persistence.Contracts.ExternalDevices;
using TelleRen.Persistence.Contracts.Options;

namespace TelleRen.Persistence.EntityFramework.Repositories;

public class ExternalDeviceScanSettingsRepository(PersistenceOptions persistenceOptions) : SettingsRepositoryBase<ExternalDeviceScanSettings>(persistenceOptions), IExternalDeviceScanSettingsRepository
{
    public async Task SaveShouldTurnOnExternalDeviceNotificationOnStartUp(bool isOn)
    {
        await Execute(async settings =>
        {
            var entity = await settings.FirstOrDefaultAsync() ?? new ExternalDeviceScanSettings();

            entity.ShouldTurnOnExternalDeviceNotificationOnStartUp = isOn;

            // A freshly created entity still has Id 0, and a row created here takes the other
            // flag's value from the entity's defaults.
            if (entity.Id == 0)
            {
                await settings.AddAsync(entity);
            }
            else
            {
                settings.Update(entity);
            }
        });
    }

    public async Task<bool> ShouldTurnOnExternalDeviceNotificationOnStartUp()
    {
        return (await GetSettings()).ShouldTurnOnExternalDeviceNotificationOnStartUp;
    }

    public async Task SaveShouldIncludeExternalDevicesToScan(bool shouldInclude)
    {
        await Execute(async settings =>
        {
            var entity = await settings.FirstOrDefaultAsync() ?? new ExternalDeviceScanSettings();

            entity.ShouldIncludeExternalDevicesToScan = shouldInclude;

            if (entity.Id == 0)
            {
                await settings.AddAsync(entity);
            }
            else
            {
                settings.Update(entity);
            }
        });
    }

    public async Task<bool> ShouldIncludeExternalDevicesToScan()
    {
        return (await GetSettings()).ShouldIncludeExternalDevicesToScan;
    }
}
