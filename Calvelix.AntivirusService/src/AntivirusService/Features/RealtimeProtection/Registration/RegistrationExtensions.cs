/*
 * Registers the realtime protection components and their options with the Autofac container.
 */
using Autofac;
using Microsoft.Extensions.Configuration;
using Calvelix.AntivirusService.Features.ProtectionStatus.Options;
using Calvelix.Utilities;
using Calvelix.AntivirusService.Features.RealtimeProtection.Options;
using Calvelix.AntivirusService.Features.RealtimeProtection.ProcessManagers;
using Calvelix.AntivirusService.Features.RealtimeProtection.Reporting;

namespace Calvelix.AntivirusService.Features.RealtimeProtection.Registration;

public static class RegistrationExtensions
{
    public static void RegisterRealtimeProtection(this ContainerBuilder builder, IConfiguration configuration)
    {
        builder.RegisterOptions<ProtectionStatisticsOptions>(configuration, "ProtectionStatistics");
        
        // The process managers are single instances because each subscribes itself to the event
        // aggregator in its constructor. A second instance would handle every event again. Autofac
        // registers a bare RegisterType as its own type, so the lines without AsSelf expose them
        // the same way.
        builder.RegisterType<RealtimeProtectionResumeManager>().AsSelf().SingleInstance();
        builder.RegisterType<RealtimeProtectionStartupManager>().SingleInstance();
        builder.RegisterType<RealtimeProtectionSynchronizationManager>().SingleInstance();
        builder.RegisterType<RealtimeProtectionAnalyticsManager>().AsSelf().SingleInstance();
        // The reporter has no lifetime set, so Autofac creates a new instance per resolve, each
        // with its own lock and cached counters.
        builder.RegisterType<RealtimeProtectionStatisticsReporter>().AsImplementedInterfaces();
        // This section provides ResumeReminderInterval, which the resume manager reads.
        builder.RegisterOptions<RealtimeProtectionOptions>(configuration, "RealtimeProtection");
    }
}
