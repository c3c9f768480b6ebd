/*
 * Registers the engine-connection services in an Autofac container and binds two options sections
 * from configuration. Every type is registered as itself with SingleInstance. Each is therefore
 * built once per container, and its state is shared by every consumer that resolves it. Consumers
 * must ask for the concrete class rather than an interface.
 */
using Autofac;
using Microsoft.Extensions.Configuration;
using Calvelix.AntivirusService.Features.EngineConnection.Events;
using Calvelix.AntivirusService.Features.EngineConnection.Managers;
using Calvelix.AntivirusService.Features.EngineConnection.Options;
using Calvelix.AntivirusService.HostingEnvironment.Options;
using Calvelix.Utilities;

namespace Calvelix.AntivirusService.Features.EngineConnection.Registration;

public static class RegistrationExtensions
{
    public static void RegisterEngineConnection(this ContainerBuilder builder, IConfiguration configuration,
        AntivirusCoreOptions antivirusOptions)
    {
        builder.RegisterType<AntivirusEngineConfigurationManager>()
            .AsSelf()
            .SingleInstance();

        builder.RegisterType<AntivirusEngineConnectionManager>()
            .AsSelf()
            .SingleInstance();

        builder.RegisterType<EngineConnectorEventsPublisher>()
            .AsSelf()
            .SingleInstance();

        builder.RegisterOptions<AntivirusEngineAnalyticsOptions>(configuration, "EngineAnalytics");

        builder.RegisterType<EngineDetailsManager>()
            .AsSelf()
            .SingleInstance();

        builder.RegisterType<UnsuccessfulConnectionAnalyticsManager>()
            .AsSelf()
            .SingleInstance();

        builder.RegisterType<ConnectionAnalyticsManager>()
            .AsSelf()
            .SingleInstance();

        builder.RegisterType<AntivirusEngineSizeThresholdReachedDetector>()
            .AsSelf()
            .SingleInstance();

        builder.RegisterType<AntivirusEngineSizeAnalyticsManager>()
            .AsSelf()
            .SingleInstance();

        builder.RegisterType<AntivirusEngineSizeDiagnosticsCollector>()
            .AsSelf()
            .SingleInstance();

        // The lambda returns a copy of the record it receives with three paths replaced and all
        // other properties kept. The temp and logs folders sit under AppDataDirectory, which is
        // the only use of antivirusOptions, and the zip goes in the system temp folder. For
        // example, AppDataDirectory C:\Data yields C:\Data\temp and C:\Data\logs.
        builder.RegisterOptions<EngineDiagnosticsOptions>(configuration, "engineDiagnostics",
            o => o with
            {
                DiagnosticsZipPath = Path.Combine(Path.GetTempPath(), "telleRenDiagnostics.zip"),
                EngineTempDirectory = Path.Combine(antivirusOptions.AppDataDirectory, "temp"),
                EngineLogsDirectory = Path.Combine(antivirusOptions.AppDataDirectory, "logs"),
            });
    }
}
