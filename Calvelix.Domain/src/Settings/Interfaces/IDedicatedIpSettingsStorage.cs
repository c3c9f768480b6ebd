/*
 * Contract for storing dedicated IP locations, a flag for whether they need syncing, and a flag
 * for whether their sensitive storage has been migrated; every member returns a Task.
 */
using Calvelix.Domain.Locations;

namespace Calvelix.Domain.Settings.Interfaces;

public interface IDedicatedIpSettingsStorage
{
    /// <summary>
    /// The ids are nullable ints, so callers may pass entries with no value.
    /// </summary>
    Task<List<Location>> GetDedicatedIpLocations(IEnumerable<int?> dedicatedIpIds);
    Task SaveDedicatedIpLocation(Location location);
    Task RemoveDedicatedIpLocations(int dedicatedIpId);
    Task UpdateDedicatedIpLocations(Location updatedDedicatedIpLocation);
    Task<bool> GetDedicatedIpLocationSyncRequired();
    Task<bool> GetIsDedicatedIpSensitiveStorageMigrated();
    Task SetIsDedicatedIpSensitiveStorageMigrated(bool isMigrated);
}
