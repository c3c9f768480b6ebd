/*
 * Persists the single antivirus settings row that SettingsRepositoryBase exposes, with a getter
 * and a setter per property. Getters read from GetSettings, and GetLastUpdateUtcDate falls back to
 * DateTime.MinValue. Every setter runs the same steps inside Execute: take the first stored row or
 * a new entity, change only its own property, then add the entity when its key is still 0 or mark
 * it updated otherwise. The row is loaded before the change, so a setter keeps all other stored
 * properties, and the first setter to run creates the row with the entity's defaults for the rest.
 */
using Microsoft.EntityFrameworkCore;
using TelleRen.Persistence.Contracts.License;
using TelleRen.Persistence.Contracts.Options;
using TelleRen.Persistence.Contracts.RealtimeProtection;
using TelleRen.Persistence.Contracts.Settings;

namespace TelleRen.Persistence.EntityFramework.Repositories;

public class AntivirusSettingsRepository(PersistenceOptions persistenceOptions) : SettingsRepositoryBase<AntivirusSettings>(persistenceOptions), IAntivirusSettingsRepository
{
    public async Task<AntivirusSettings> GetAntivirusSettings()
    {
        return await GetSettings();
    }

    public async Task SaveAntivirusSubscriptionExpirationDate(DateTime? expiresAt)
    {
        await Execute(async settings =>
        {
            // FirstOrDefaultAsync has no ordering, so it takes whichever row comes first, and
            // every setter here treats the table as holding one row. A new entity is added only
            // when no row was found, which keeps a second row from appearing.
            var antivirusSettings = await settings.FirstOrDefaultAsync() ?? new AntivirusSettings();

            // Null is written as is and clears a stored expiry.
            antivirusSettings.SubscriptionValidUntil = expiresAt;

            // Id 0 is the int default and marks the entity made by the fallback above, which has
            // to be added; a row loaded from the store already has a key and is updated in place.
            if (antivirusSettings.Id == 0)
            {
                await settings.AddAsync(antivirusSettings);
            }
            else
            {
                settings.Update(antivirusSettings);
            }
        });
    }

    public async Task<DateTime?> GetAntivirusSubscriptionExpirationDate()
    {
        return (await GetSettings()).SubscriptionValidUntil;
    }

    public async Task SetRealtimeProtectionStatus(RealtimeProtectionStatus status)
    {
        await Execute(async settings =>
        {
            var antivirusSettings = await settings.FirstOrDefaultAsync() ?? new AntivirusSettings();

            antivirusSettings.RealtimeProtectionStatus = status;

            if (antivirusSettings.Id == 0)
            {
                await settings.AddAsync(antivirusSettings);
            }
            else
            {
                settings.Update(antivirusSettings);
            }
        });
    }
    
    public async Task SaveLastUpdateUtcDate(DateTime updateTime)
    {
        await Execute(async settings =>
        {
            var antivirusSettings = await settings.FirstOrDefaultAsync() ?? new AntivirusSettings();

            antivirusSettings.LastUpdateDate = updateTime;

            if (antivirusSettings.Id == 0)
            {
                await settings.AddAsync(antivirusSettings);
            }
            else
            {
                settings.Update(antivirusSettings);
            }
        });
    }

    public async Task<DateTime> GetLastUpdateUtcDate()
    {
        // A null update time becomes DateTime.MinValue, so callers compare dates without a null
        // check, and a product that was never updated looks older than any real update.
        return (await GetSettings()).LastUpdateDate ?? DateTime.MinValue;
    }

    public async Task SaveQuarantineAutoDeleteStartedAt(DateTime? startedAt)
    {
        await Execute(async settings =>
        {
            var antivirusSettings = await settings.FirstOrDefaultAsync() ?? new AntivirusSettings();

            // Null clears a stored start time, and GetQuarantineAutoDeleteStartedAt then returns
            // it as null rather than with a MinValue fallback.
            antivirusSettings.QuarantineAutoDeleteStartedAt = startedAt;

            if (antivirusSettings.Id == 0)
            {
                await settings.AddAsync(antivirusSettings);
            }
            else
            {
                settings.Update(antivirusSettings);
            }
        });
    }

    public async Task<DateTime?> GetQuarantineAutoDeleteStartedAt()
    {
        return (await GetSettings()).QuarantineAutoDeleteStartedAt;
    }

    public async Task<bool> IsScheduledScansMigrationCompleted()
    {
        // The flag is not nullable, so unlike the date getters there is no fallback value.
        return (await GetSettings()).IsScheduledScansMigrationCompleted;
    }

    public async Task SaveIsScheduledScansMigrationCompleted(bool isCompleted)
    {
        await Execute(async settings =>
        {
            var antivirusSettings = await settings.FirstOrDefaultAsync() ?? new AntivirusSettings();

            antivirusSettings.IsScheduledScansMigrationCompleted = isCompleted;

            if (antivirusSettings.Id == 0)
            {
                await settings.AddAsync(antivirusSettings);
            }
            else
            {
                settings.Update(antivirusSettings);
            }
        });
    }

    public async Task SaveIsRootCertApproved(bool isApproved)
    {
        await Execute(async settings =>
        {
            var antivirusSettings = await settings.FirstOrDefaultAsync() ?? new AntivirusSettings();

            // Only the approval flag changes; the license type, culture and dates stay as stored.
            antivirusSettings.IsRootCertificateApproved = isApproved;

            if (antivirusSettings.Id == 0)
            {
                await settings.AddAsync(antivirusSettings);
            }
            else
            {
                settings.Update(antivirusSettings);
            }
        });
    }

    public async Task<bool> GetIsRootCertificateApproved()
    {
        return (await GetSettings()).IsRootCertificateApproved;
    }

    public async Task SaveCurrentLicenseType(LicenseType licenseType)
    {
        await Execute(async settings =>
        {
            var antivirusSettings = await settings.FirstOrDefaultAsync() ?? new AntivirusSettings();

            // This class has no getter for the license type; it is read through
            // GetAntivirusSettings together with the rest of the row.
            antivirusSettings.CurrentLicenseType = licenseType;

            if (antivirusSettings.Id == 0)
            {
                await settings.AddAsync(antivirusSettings);
            }
            else
            {
                settings.Update(antivirusSettings);
            }
        });
    }

    public async Task<string?> GetCultureName()
    {
        return (await GetSettings()).CultureName;
    }

    public async Task SaveCultureName(string? cultureName)
    {
        await Execute(async settings =>
        {
            var antivirusSettings = await settings.FirstOrDefaultAsync() ?? new AntivirusSettings();

            // Null overwrites any stored culture name, so SaveCultureName(null) resets it and
            // GetCultureName then returns null.
            antivirusSettings.CultureName = cultureName;

            if (antivirusSettings.Id == 0)
            {
                await settings.AddAsync(antivirusSettings);
            }
            else
            {
                settings.Update(antivirusSettings);
            }
        });
    }
}
