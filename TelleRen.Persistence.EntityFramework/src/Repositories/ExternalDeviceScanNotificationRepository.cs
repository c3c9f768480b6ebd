/*
 * Keeps one notification record per device id through RepositoryBase. GetScanNotification queries
 * by device id, and UpdateNotificationTime hands UpdateOrAdd a filter, a property setter and a
 * factory for a new record.
 */
using Microsoft.EntityFrameworkCore;
using TelleRen.Persistence.Contracts.Options;
using TelleRen.Persistence.Contracts.Scanning;

namespace TelleRen.Persistence.EntityFramework.Repositories;

public class ExternalDeviceScanNotificationRepository(PersistenceOptions persistenceOptions) : RepositoryBase<ExternalDeviceScanNotification>(persistenceOptions), IExternalDeviceScanNotificationRepository
{
    public async Task<ExternalDeviceScanNotification?> GetScanNotification(string deviceId)
    {
        // FirstOrDefaultAsync returns null when the device has no record, and it picks one row
        // without error if several share the id.
        return await QueryAsync(async db => await db.Where(e => e.DeviceId == deviceId).FirstOrDefaultAsync());
    }

    /// <summary>
    /// Updates the device's row, or adds one when the device has none yet.
    /// </summary>
    public async Task UpdateNotificationTime(string deviceId, DateTime notificationTime)
    {
        await UpdateOrAdd(e => e.DeviceId == deviceId,
            s => s.SetProperty(e => e.LastNotificationTime, notificationTime),
            () => new ExternalDeviceScanNotification { DeviceId = deviceId, LastNotificationTime = notificationTime });
    }
}
