/*
 * Turns connection notifications for external devices on or off and reports the current setting.
 * Each newly connected device is reported through the event.
 */
using TelleRen.Core.Contracts.ExternalDevices.Events;

namespace TelleRen.Core.Contracts.ExternalDevices;

public interface IExternalDeviceConfigurator
{
    event EventHandler<ExternalDeviceConnected> ExternalDeviceConnected;

    Task ConfigureExternalDeviceNotification(bool shouldNotify);
    Task<bool> IsExternalDeviceNotificationTurnedOn();
}
