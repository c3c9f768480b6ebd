/*
 * Async contract keyed by a device id string: read that device's scan notification record, or set
 * its notification time to a given DateTime.
 */
using System;
using System.Threading.Tasks;
using TelleRen.Persistence.Contracts.ExternalDevices;

namespace TelleRen.Persistence.Contracts.Scanning;

public interface IExternalDeviceScanNotificationRepository
{
  Task<ExternalDeviceScanNotification> GetScanNotification( string deviceId );

  Task UpdateNotificationTime( string deviceId, DateTime notificationTime );
}
