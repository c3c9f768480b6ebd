/*
 * Async contract for two boolean external-device settings, each with a save method and a matching
 * non-nullable getter.
 */
using System.Threading.Tasks;

namespace TelleRen.Persistence.Contracts.ExternalDevices;

public interface IExternalDeviceScanSettingsRepository
{
  Task SaveShouldTurnOnExternalDeviceNotificationOnStartUp(bool isOn);

  Task<bool> ShouldTurnOnExternalDeviceNotificationOnStartUp();

  Task SaveShouldIncludeExternalDevicesToScan(bool shouldInclude);

  Task<bool> ShouldIncludeExternalDevicesToScan();
}
