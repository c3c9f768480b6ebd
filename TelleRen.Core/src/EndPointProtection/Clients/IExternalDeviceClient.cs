using System;
using System.Threading.Tasks;
using Dalrotia.EndpointProtection;

namespace TelleRen.Core.EndPointProtection.Clients;

/// <summary>
/// Switching notifications and receiving device events are separate interfaces, so either can be
/// injected alone.
/// </summary>
public interface IExternalDeviceClient
{
    Task<bool> IsExternalDeviceNotificationTurnedOn();
    Task ConfigureExternalDeviceNotification(bool shouldNotify);
}

public interface IExternalDeviceNotifier
{
    event EventHandler<UsbDeviceItem> ExternalDeviceConnected;
}
