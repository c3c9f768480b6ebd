/*
 * Passes the notification on/off setting to the external device client. Also turns each
 * UsbDeviceItem from the device notifier into an ExternalDeviceConnected event, with an id, a root
 * path and a display name built from the item's fields.
 */
using System;
using System.Threading.Tasks;
using Dalrotia.EndpointProtection;
using TelleRen.Core.Contracts.ExternalDevices;
using TelleRen.Core.Contracts.ExternalDevices.Events;
using TelleRen.Core.EndPointProtection.Clients;

namespace TelleRen.Core.ExternalDevices;

public class ExternalDeviceConfigurator : IExternalDeviceConfigurator
{
    private readonly IExternalDeviceClient _externalDeviceClient;
    public event EventHandler<ExternalDeviceConnected>? ExternalDeviceConnected;

    public ExternalDeviceConfigurator(IExternalDeviceClient externalDeviceClient, IExternalDeviceNotifier externalDeviceNotifier)
    {
        _externalDeviceClient = externalDeviceClient;

        // The subscription is made in the constructor, so connection events are forwarded from
        // construction onward; this class never removes it.
        externalDeviceNotifier.ExternalDeviceConnected += OnExternalDeviceConnected;
    }

    public Task ConfigureExternalDeviceNotification(bool shouldNotify)
    {
        return _externalDeviceClient.ConfigureExternalDeviceNotification(shouldNotify);
    }
    
    public Task<bool> IsExternalDeviceNotificationTurnedOn()
    {
        return _externalDeviceClient.IsExternalDeviceNotificationTurnedOn();
    }
    
    private void OnExternalDeviceConnected(object? sender, UsbDeviceItem e)
    {
        ExternalDeviceConnected?.Invoke(this,
            new ExternalDeviceConnected
            {
                DeviceId = BuildDeviceId(e),
                Path = e.RootPath,
                FriendlyName = BuildFriendlyName(e)
            });
    }
    
    private static string BuildDeviceId(UsbDeviceItem usbDeviceItem)
    {
        // Concatenates four fields with no separator, and a null field becomes empty. Example:
        // Product "Disk", product id "12", serials "A" and "B" give "Disk12AB".
        return $"{usbDeviceItem.Product}{usbDeviceItem.DeviceProductId}{usbDeviceItem.DeviceSerialNumber}{usbDeviceItem.SerialNumber}";
    }

    /// <summary>
    /// Example: volume "Data" with root "E:\" gives "Data (E:)"; no volume name gives "E:"; neither
    /// gives null. Whitespace-only values count as missing.
    /// </summary>
    private static string? BuildFriendlyName(UsbDeviceItem usbDeviceItem)
    {
        var hasRootPath = !String.IsNullOrWhiteSpace(usbDeviceItem.RootPath);
        var hasVolumeName = !String.IsNullOrWhiteSpace(usbDeviceItem.VolumeName);
        
        // Removes every backslash, so "E:\" becomes "E:".
        var rootPath = usbDeviceItem.RootPath?.Replace("\\", String.Empty);

        return hasVolumeName
            ? hasRootPath ? usbDeviceItem.VolumeName + " (" + rootPath + ")" : usbDeviceItem.VolumeName
            : hasRootPath ? rootPath : null;
    }
}
