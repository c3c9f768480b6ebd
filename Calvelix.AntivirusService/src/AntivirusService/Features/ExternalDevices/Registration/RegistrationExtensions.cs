/*
 * Registers the external-devices feature with Autofac, all as single instances. The hub, the event
 * publisher and the notification synchronization manager are registered as their own types, and
 * the scan provider under its interfaces. The builder is returned so registration calls can be
 * chained.
 */
using Autofac;
using Calvelix.AntivirusService.Features.ExternalDevices.Hubs;
using Calvelix.AntivirusService.Features.ExternalDevices.ProcessManager;
using Calvelix.AntivirusService.Features.ExternalDevices.Publishers;
using Calvelix.AntivirusService.Features.ExternalDevices.Managers;

namespace Calvelix.AntivirusService.Features.ExternalDevices.Registration;

public static class RegistrationExtensions
{
    public static ContainerBuilder RegisterExternalDevices(this ContainerBuilder builder)
    {
        builder.RegisterType<ExternalDeviceHub>().AsSelf().SingleInstance();
        // Because the publisher subscribes to device events in its constructor, a single instance
        // means a single set of subscriptions once it is resolved.
        builder.RegisterType<ExternalDeviceEventsPublisher>().AsSelf().SingleInstance();

        // Process
        builder.RegisterType<ExternalDeviceNotificationSynchronizationManager>().AsSelf().SingleInstance();

        // Managers
        builder.RegisterType<ExternalDeviceForForScanProvider>().AsImplementedInterfaces().SingleInstance();

        return builder;
    }
}
