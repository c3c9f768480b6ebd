/*
 * Translates external-device connect and disconnect notifications from the core contracts into
 * this service's own event types and publishes them through the base publisher. The subscriptions
 * are made in the constructor, so nothing is published until an instance has been built, and the
 * class holds no state beyond those handlers.
 */
using Calvelix.AntivirusService.Messaging;
using TelleRen.Core.Contracts.ExternalDevices;
using Calvelix.Messaging;
using Calvelix.AntivirusService.Features.ExternalDevices.Events;

namespace Calvelix.AntivirusService.Features.ExternalDevices.Publishers;

public class ExternalDeviceEventsPublisher : AntivirusEventsPublisherBase
{
    public ExternalDeviceEventsPublisher(IExternalDeviceConfigurator externalDeviceConfigurator,
        IExternalDeviceEventWatcher externalDeviceEventWatcher,
        IEventAggregator eventAggregator) : base(eventAggregator)
    {
        // Connect events come from the configurator and disconnect events come from the watcher.
        // Each handler maps its argument and passes the result to PublishAndForget from the base
        // class.
        externalDeviceConfigurator.ExternalDeviceConnected += (_, e) => PublishAndForget(Map(e));
        externalDeviceEventWatcher.ExternalDeviceDisconnected += (_, e) => PublishAndForget(Map(e));
    }

    private static ExternalDeviceConnected Map(TelleRen.Core.Contracts.ExternalDevices.Events.ExternalDeviceConnected externalDeviceConnected)
    {
        return new ExternalDeviceConnected
        {
            DeviceId = externalDeviceConnected.DeviceId,
            DevicePath = externalDeviceConnected.Path,
            DeviceName = externalDeviceConnected.FriendlyName
        };
    }

    /// <summary>
    /// A disconnect carries only the device path, with no DeviceId or name.
    /// </summary>
    private static ExternalDeviceDisconnected Map(TelleRen.Core.Contracts.ExternalDevices.Events.ExternalDeviceDisconnected externalDeviceConnected)
    {
        return new ExternalDeviceDisconnected
        {
            DevicePath = externalDeviceConnected.DevicePath
        };
    }
}
