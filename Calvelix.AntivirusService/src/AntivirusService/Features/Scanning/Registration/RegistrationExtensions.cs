/*
 * Registers the scanning managers, the scan events publisher, the external-device notification
 * repository and the scan info provider with an Autofac container, each as a single shared
 * instance. It also registers ExternalDeviceScanOptions from the "ExternalDeviceScan"
 * configuration section through RegisterOptions.
 */
using Autofac;
using Microsoft.Extensions.Configuration;
using TelleRen.Persistence.Contracts.ExternalDevices;
using TelleRen.Persistence.EntityFramework.Repositories;
using Calvelix.AntivirusService.Features.Scanning.Options;
using Calvelix.AntivirusService.Features.Scanning.ProcessManagers;
using Calvelix.AntivirusService.Features.Scanning.Providers;
using Calvelix.AntivirusService.Features.Scanning.Publishers;
using Calvelix.Utilities;

namespace Calvelix.AntivirusService.Features.Scanning.Registration;

public static class RegistrationExtensions
{
    public static ContainerBuilder RegisterManualScan(this ContainerBuilder builder, IConfiguration configuration)
    {
        // AsSelf makes these four resolvable by their concrete type only, and SingleInstance gives
        // one shared object per container.
        builder.RegisterType<ScanPersistenceManager>().AsSelf().SingleInstance();
        builder.RegisterType<ScanAnalyticsManager>().AsSelf().SingleInstance();
        builder.RegisterType<HangingScanAnalyticsManager>().AsSelf().SingleInstance();
        builder.RegisterType<ManualScannerEventsPublisher>().AsSelf().SingleInstance();

        // AsImplementedInterfaces exposes the repository through its interfaces rather than its
        // own type.
        builder.RegisterType<ExternalDeviceScanNotificationRepository>().AsImplementedInterfaces().SingleInstance();
        builder.RegisterType<ExternalDeviceScanNotificationManager>().SingleInstance();
        builder.RegisterType<ScanInfoProvider>().AsImplementedInterfaces().SingleInstance();

        builder.RegisterOptions<ExternalDeviceScanOptions>(configuration, "ExternalDeviceScan");
        
        // Returning the builder lets registration calls be chained.
        return builder;
    }
}
