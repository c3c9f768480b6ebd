/*
 * Wires the protection history feature into an Autofac ContainerBuilder. It first binds three
 * options types from their named configuration sections. It then registers the hub, the
 * persistence managers for each protection source, the cleanup manager, the item buffer and the
 * analytics manager, each as a single shared instance. The method only adds registrations and
 * resolves nothing, so it has to run before the builder is built.
 */
using Autofac;
using Microsoft.Extensions.Configuration;
using TelleRen.Persistence.Contracts.ProtectionHistory.Models;
using Calvelix.AntivirusService.Features.ProtectionHistory.Hubs;
using Calvelix.AntivirusService.Features.ProtectionHistory.Options;
using Calvelix.AntivirusService.Features.ProtectionHistory.ProcessManagers;
using Calvelix.Utilities;

namespace Calvelix.AntivirusService.Features.ProtectionHistory.Registration;

public static class RegistrationExtensions
{
    public static void RegisterProtectionHistory(this ContainerBuilder builder, IConfiguration configuration)
    {
        builder.RegisterOptions<ProtectionHistoryOptions>(configuration, "protectionHistory");
        builder.RegisterOptions<ProtectionHistoryAnalyticsOptions>(configuration, "protectionHistoryAnalytics");
        // The lambda returns a copy of the bound options record with BufferedItemTypes set to
        // these five item types, and leaves the other members as they were.
        builder.RegisterOptions<ProtectionHistoryStorageOptions>(configuration, "protectionHistoryStorageOptions", o => o with
        {
            BufferedItemTypes = new HashSet<ProtectionHistoryItemType>
            {
                ProtectionHistoryItemType.ThreatFound,
                ProtectionHistoryItemType.MaliciousAddressBlocked,
                ProtectionHistoryItemType.WebcamAccessBlocked,
                ProtectionHistoryItemType.MaliciousDownloadBlocked,
                ProtectionHistoryItemType.WebsiteBlocked
            }
        });

        // As a single instance, every consumer that resolves the hub gets the same object, so any
        // state it holds is shared across the service.
        builder.RegisterType<ProtectionHistoryHub>().AsSelf().SingleInstance();

        // Each manager is registered only as its own concrete type, so consumers must depend on
        // that class and not on an interface.
        builder.RegisterType<ScanProtectionHistoryPersistenceManager>().AsSelf().SingleInstance();
        builder.RegisterType<RealtimeProtectionHistoryPersistenceManager>().AsSelf().SingleInstance();
        builder.RegisterType<NetProtectionHistoryPersistenceManager>().AsSelf().SingleInstance();
        builder.RegisterType<WebcamProtectionHistoryPersistenceManager>().AsSelf().SingleInstance();
        builder.RegisterType<EngineProtectionHistoryPersistenceManager>().AsSelf().SingleInstance();
        builder.RegisterType<ProtectionHistoryCleanupManager>().AsSelf().SingleInstance();

        // This one is registered only under its implemented interfaces and not as itself, so
        // consumers get the single shared buffer through an interface.
        builder.RegisterType<Buffering.ProtectionHistoryItemBuffer>().AsImplementedInterfaces().SingleInstance();
        builder.RegisterType<ProtectionHistoryItemCountAnalyticsManager>().AsSelf().SingleInstance();
    }
}
