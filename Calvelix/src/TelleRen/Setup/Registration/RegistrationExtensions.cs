/*
 * Adds the antivirus setup components to an Autofac container builder and returns the same builder
 * so calls can be chained. Most types are registered as singletons exposed through their
 * interfaces. The installer and setup service are chosen by the environment: debug variants in
 * debug builds and release variants otherwise. A log line records which set was registered.
 */
using TelleRen.Setup.Analytics;
using TelleRen.Setup.Managers;
using TelleRen.Setup.Notifiers;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Infrastructure.Antivirus.Setup;
using Calvelix.Infrastructure.Antivirus.Setup.Installation;
using Calvelix.Utilities.Environments;
using Autofac;
using NLog;

namespace TelleRen.Setup.Registration;

public static class RegistrationExtensions
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    public static ContainerBuilder RegisterSetup(
        this ContainerBuilder builder,
        IEnvironmentNameProvider environmentProvider)
    {
        // Exposed only as its concrete type, so consumers must depend on the class itself; one
        // instance is shared for the container's lifetime.
        builder.RegisterType<AcsSupportAnalyticsManager>()
            .AsSelf()
            .SingleInstance();

        // No lifetime call, so Autofac's default applies and each resolution gets a new instance.
        builder.RegisterType<AcsSupportAnalytics>()
            .AsImplementedInterfaces();
        
        builder.RegisterType<SetupClient>()
            .AsImplementedInterfaces()
            .SingleInstance();
        
        builder.RegisterType<AntivirusSetupProcessManager>()
            .AsImplementedInterfaces()
            .SingleInstance();

        // Like the analytics type, a new notifier is created per resolution.
        builder.RegisterType<AntivirusSetupResultUserNotifier>()
            .AsImplementedInterfaces();

        // Checked once at registration; a later change of environment does not swap the registered
        // installer or setup service.
        if (environmentProvider.IsDebug)
        {
            _logger.Warn("Registering debug certificate components.");
            builder.RegisterType<DebugAntivirusInstaller>()
                .AsImplementedInterfaces()
                .SingleInstance();

            builder.RegisterType<DebugAntivirusSetupService>()
                .AsImplementedInterfaces()
                .SingleInstance();
        }
        else
        {
            _logger.Info("Registering release certificate components.");
            builder.RegisterType<AntivirusInstaller>()
                .AsImplementedInterfaces()
                .SingleInstance();

            builder.RegisterType<AntivirusSetupService>()
                .AsImplementedInterfaces()
                .SingleInstance();
        }

        return builder;
    }
}
