/*
 * Moves dedicated IP entries from the LiteDB sensitive storage to the dedicated IP sensitive
 * storage client and records the outcome as a flag in settings. RunMigration reads all old
 * entries, maps each one, sends them in a single call and stores whether that succeeded.
 * WasMigrated reads the flag back so callers can skip a finished migration.
 */
using System.Linq;
using System.Threading.Tasks;
using Calvelix.Domain.Settings.Interfaces;
using Calvelix.Infrastructure.Features.DedicatedIp.Clients;
using Calvelix.Infrastructure.Features.DedicatedIp.Mappers;
using Calvelix.Infrastructure.SensitiveSettings;
using Calvelix.Utilities;

namespace Calvelix.Infrastructure.Migrations.DedicatedIp;

public class DedicatedIpSensitiveDataMigration : IDedicatedIpSensitiveDataMigration
{
    private readonly IDedicatedIpSensitiveStorageClient _dipSensitiveStorageClient;
    private readonly IDedicatedIpSettingsStorage _dipStorage;
    private readonly LiteDbSensitiveDataStorage _oldStorage;

    public DedicatedIpSensitiveDataMigration(IDedicatedIpSensitiveStorageClient dipSensitiveStorageClient, IDedicatedIpSettingsStorage dipStorage, LiteDbSensitiveDataStorage oldStorage)
    {
        _dipSensitiveStorageClient = dipSensitiveStorageClient;
        _dipStorage = dipStorage;
        _oldStorage = oldStorage;
    }
    
    public async Task RunMigration()
    {
        var oldDipEntries = _oldStorage.GetAllDipEntries();
        var oldEntryList = oldDipEntries?.ToList();

        // A null or empty old store counts as done. The flag is set to true without calling the
        // client, so the migration is not attempted again.
        if (oldEntryList == null || !oldEntryList.Any())
        {
            await _dipStorage.SetIsDedicatedIpSensitiveStorageMigrated(true);
            return;
        }

        var entriesToMigrate = oldEntryList.Select(entry => entry.Map()).ToList();
        var result = await _dipSensitiveStorageClient.MigrateOldData(entriesToMigrate);

        // The client's result is reduced to a bool by GetValueOrDefault. When that gives false,
        // the flag stays false and WasMigrated lets a later run try again.
        await _dipStorage.SetIsDedicatedIpSensitiveStorageMigrated(result.GetValueOrDefault());
    }

    public Task<bool> WasMigrated()
    {
        return _dipStorage.GetIsDedicatedIpSensitiveStorageMigrated();
    }
}
