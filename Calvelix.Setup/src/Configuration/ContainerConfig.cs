/*
 * Builds the dependency-injection container for the setup program. It reads the configuration
 * files for the current environment, binds the deep-link and Application Insights options from
 * them, and registers the command executor, the MediatR handlers from this assembly, registry and
 * process helpers, and analytics. Singletons (options, registry provider, registrator, telemetry
 * client) are shared for the provider's lifetime, and the other services are created anew on each
 * resolution.
 */
using System.Reflection;
using Microsoft.ApplicationInsights;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Calvelix.Setup.Commands;
using Calvelix.Setup.Options;
using Calvelix.Utilities;
using Calvelix.Utilities.Configuration;
using Calvelix.Utilities.Environments;
using Calvelix.Utilities.Registries;
using Calvelix.Utilities.SystemProcesses;
using Calvelix.Utilities.Windows.Analytics;
using Calvelix.Utilities.Windows.Analytics.AppInsights;
using Calvelix.Utilities.Windows.Analytics.AppInsights.Options;
using Calvelix.Utilities.Windows.Analytics.AppInsights.PropertiesProviders;
using Calvelix.Utilities.Windows.DeepLinks.Registration;
using Calvelix.Utilities.Windows.Parsing;

namespace Calvelix.Setup.Configuration;

public static class ContainerConfig
{
    public static IServiceProvider BuildServiceProvider()
    {
        var serviceCollection = new ServiceCollection();

        var environmentNameProvider = new EnvironmentNameProvider();
        // The configuration files are chosen by the current environment name, with
        // "calvelix.setup" as the base name.
        var configuration = AppConfigurationBuilder.BuildByConfigurationFiles(environmentNameProvider, "calvelix.setup");

        // The configured AppPath is always replaced; when ProgramFiles resolves to C:\Program
        // Files, the result is C:\Program Files\Calvelix\Calvelix.exe. If the section is missing,
        // Get returns null and the with expression throws NullReferenceException.
        var options = configuration.GetSection(DeepLinkProtocolOptions.ConfigurationSection).Get<DeepLinkProtocolOptions>() with
        {
            AppPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), @"Calvelix", "Calvelix.exe")
        };

        serviceCollection.AddSingleton(options)
            .AddTransient<IProcessHelper, ProcessHelper>()
            .AddSingleton<IRegistryProvider, RegistryProvider>()
            .AddSingleton<IDeepLinksRegistrator, DeepLinksRegistrator>()
            .AddTransient<ICommandExecutor, CommandExecutor>()
            .AddTransient<ICommandLineArgumentsParser, CommandLineArgumentsParser>()
            .AddMediatR(config => config.RegisterServicesFromAssembly(typeof(ContainerConfig).Assembly))
            .AddAppInsightsAnalytics(configuration);

        return serviceCollection.BuildServiceProvider();
    }

    private static void AddAppInsightsAnalytics(this IServiceCollection serviceCollection, IConfiguration configuration)
    {
        // The assembly is captured once so that the metadata provider describes the setup
        // program's own assembly.
        var executingAssembly = typeof(ContainerConfig).Assembly;

        var appInsightsOptions = configuration.GetSection("AppInsightsAnalytics").Get<AppInsightsAnalyticsOptions>();
        serviceCollection.AddSingleton(appInsightsOptions);

        serviceCollection
            .AddTransient<IAppInsightsFactory, AppInsightsFactory>()
            .AddTransient<IAnalyticsLogger, AppInsightsAnalyticsLogger>()
            .AddTransient(_ => new AssemblyMetadataPropertiesProvider(executingAssembly))
            .AddTransient<CommandLineArgumentsPropertiesProvider>()
            .AddTransient<ProcessInfoPropertiesProvider>()
            .AddTransient<CustomActionNamePropertiesProvider>()
            .AddTransient<IGlobalPropertiesProvider>(s =>
                new CompositePropertiesProvider(
                    s.GetService<AssemblyMetadataPropertiesProvider>()!,
                    s.GetService<CommandLineArgumentsPropertiesProvider>()!,
                    s.GetService<ProcessInfoPropertiesProvider>()!,
                    s.GetService<CustomActionNamePropertiesProvider>()!))
            .AddTransient<IEnvironment, EnvironmentWrapper>()
            .AddSingleton(s => s.GetService<IAppInsightsFactory>()!.CreateTelemetryClient());
    }
}
