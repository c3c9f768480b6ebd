/*
 * Autofac extension methods that wire up the net-protection feature: one registers the malware
 * monitoring and analytics parts, the other the managers, hub, repositories, providers and
 * reporter the feature runs on. Managers and the hub are single instances shared by every
 * consumer. Repositories, providers and the reporter get a new instance per resolution, which is
 * Autofac's default. Options come from the configuration section named in each RegisterOptions
 * call, except the blocking-page options, which are built once from ServiceOptions at registration
 * time.
 */
using System.IO;
using Autofac;
using Microsoft.Extensions.Configuration;
using Calvelix.AntivirusService.Features.License.Providers;
using Calvelix.AntivirusService.Features.NetProtection.Hubs;
using Calvelix.AntivirusService.Features.NetProtection.Options;
using Calvelix.AntivirusService.Features.NetProtection.ProcessManagers;
using Calvelix.AntivirusService.Features.NetProtection.Providers;
using Calvelix.AntivirusService.Features.NetProtection.Reporting.Reporters;
using Calvelix.AntivirusService.HostingEnvironment.Options;
using TelleRen.Core.Contracts.NetProtection.Options;
using TelleRen.Persistence.EntityFramework.Repositories;
using Calvelix.Utilities;

namespace Calvelix.AntivirusService.Features.NetProtection.Registration;

public static class RegistrationExtensions
{
    /// <summary>
    /// Returns the builder so calls can be chained, unlike RegisterNetProtection, which returns
    /// nothing.
    /// </summary>
    public static ContainerBuilder RegisterNetProtectionMalwareMonitoring(this ContainerBuilder builder, IConfiguration configuration)
    {
        builder.RegisterType<NetProtectionMalwareMonitoringManager>()
            .AsSelf()
            .SingleInstance();

        builder.RegisterType<NetProtectionMalwareAnalyticsManager>()
            .AsSelf()
            .SingleInstance();
        
        builder.RegisterOptions<NetProtectionMalwareAnalyticsOptions>(configuration, "MalwareAnalyticsOptions");

        // Registered only under its interfaces, so resolving the concrete
        // NetProtectionLoopingMalwareDetector type itself fails.
        builder.RegisterType<NetProtectionLoopingMalwareDetector>()
            .AsImplementedInterfaces()
            .SingleInstance();

        return builder;
    }

    public static void RegisterNetProtection(this ContainerBuilder builder, ServiceOptions serviceOptions, IConfiguration configuration)
    {
        // RegisterInstance keeps this one object, so ServiceDataDirectory is read once here and a
        // later change to that property is not reflected in the registered options.
        builder.RegisterInstance(CreateBlockingPageOptions(serviceOptions)).AsSelf();
        builder.RegisterOptions<NetProtectionOptions>(configuration, "netProtection");

        // With no As clause, Autofac exposes the type only as itself, the same effect as AsSelf on
        // the other managers.
        builder.RegisterType<NetProtectionSynchronizationManager>()
            .SingleInstance();

        builder.RegisterType<NetProtectionStatisticsManager>()
            .SingleInstance();

        builder.RegisterType<NetProtectionStartupManager>()
            .SingleInstance();
        
        builder.RegisterType<NetProtectionHub>()
            .AsSelf()
            .SingleInstance();

        // Without a lifetime call, each resolution creates a new repository.
        builder.RegisterType<NetProtectionSettingsRepository>()
            .AsImplementedInterfaces();

        builder.RegisterType<NetProtectionStatisticsRepository>()
            .AsImplementedInterfaces();

        builder.RegisterType<RootCertificateStatusProvider>()
            .AsImplementedInterfaces();

        builder.RegisterType<BlockingPagesGenerator>()
            .AsImplementedInterfaces();

        builder.RegisterType<LicenseTypeProvider>()
            .AsImplementedInterfaces();
        
        builder.RegisterType<NetProtectionInitializationManager>()
            .AsSelf()
            .SingleInstance();

        builder.RegisterType<NetProtectionResumeManager>()
            .AsSelf()
            .SingleInstance();

        builder.RegisterType<NetProtectionAnalyticsManager>()
            .AsSelf()
            .SingleInstance();
                
        builder.RegisterType<NetProtectionStatisticsReporter>().AsImplementedInterfaces();
    }

    private static BlockingPagesOptions CreateBlockingPageOptions(ServiceOptions serviceOptions)
    {
        const string resourceDirectory = "Calvelix\\AntivirusService\\Features\\NetProtection\\Resources\\BlockingPages";
        var fileDetectedResourcePath = Path.Combine(resourceDirectory, "FileDetectionBlockingPage.html");
        var aucCategoryDetectionResourcePath = Path.Combine(resourceDirectory, "AucCategoryDetectionBlockingPage.html");
        var blacklistedDetectionResourcePath = Path.Combine(resourceDirectory, "BlacklistedBlockingPage.html");
        // The generated pages go under the service data directory, so a data directory D gives
        // D\BlockingPages; a null ServiceDataDirectory makes Path.Combine throw
        // ArgumentNullException.
        var blockingPagesDirectory = Path.Combine(serviceOptions.ServiceDataDirectory, "BlockingPages");

        return new BlockingPagesOptions
        {
            FileDetectedBlockingPageResourcePath = fileDetectedResourcePath,
            AucCategoryDetectionBlockingPageResourcePath = aucCategoryDetectionResourcePath,
            BlacklistedBlockingPageResourcePath = blacklistedDetectionResourcePath,
            BlockingPagesDirectory = blockingPagesDirectory
        };
    }
}
