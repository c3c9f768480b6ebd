/*
 * Builds the dependency-injection container for the setup program. It reads configuration files
 * for the current environment, then registers connection and installation options,
 * command-handling helpers, MediatR handlers, Application Insights analytics and the
 * network-adapter configuration repository. Ready-made instances, such as the service connection
 * and the options objects, are created while the container is built, whereas the repository and
 * the telemetry client are built by factories on first request. Each call to BuildServiceProvider
 * produces a new provider with its own connection instance.
 */
using Calvelix.Communication.Internal.Client.NamedPipes.Authentication;
using Calvelix.Communication.Internal.Client.NamedPipes.Providers;
using Calvelix.Communication.Internal.Client.SignalR.Connections;
using Calvelix.Communication.Internal.Client.SignalR.Options;
using Calvelix.Firewall.Uninstaller;
using Calvelix.Infrastructure.Networking.WebContentBlocker;
using Calvelix.Utilities;
using Calvelix.Utilities.Configuration;
using Calvelix.Utilities.Environments;
using Calvelix.Utilities.FileSystem;
using Calvelix.Utilities.OperatingSystem;
using Calvelix.Utilities.Registries;
using Calvelix.Utilities.Security;
using Calvelix.Utilities.SystemProcesses;
using Calvelix.Utilities.Windows.Analytics;
using Calvelix.Utilities.Windows.Analytics.AppInsights;
using Calvelix.Utilities.Windows.Analytics.AppInsights.Options;
using Calvelix.Utilities.Windows.Analytics.AppInsights.PropertiesProviders;
using Calvelix.Utilities.Windows.Parsing;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;
using Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Factories;
using Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Options;
using Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Repositories.WebContentBlockerRepositories;
using Calvelix.Vpn.Setup.Commands;
using Calvelix.Vpn.Setup.Helpers;
using Calvelix.Vpn.Setup.Options;
using Calvelix.Vpn.Setup.Parsers;
using Calvelix.Vpn.Setup.Providers;
using Microsoft.ApplicationInsights;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.IO;
using System.Reflection;

namespace Calvelix.Vpn.Setup.Configuration
{
    public static class ContainerConfig
    {
        public static ServiceProvider BuildServiceProvider()
        {
            var services = new ServiceCollection();

            var env = new EnvironmentNameProvider();
            // The configuration is read here and passed only to AddAppInsightsAnalytics; it is not
            // itself registered in the container.
            var configuration = AppConfigurationBuilder.BuildByConfigurationFiles(env, "calvelix.vpn.setup");

            // The connection is constructed immediately and registered under
            // IServiceHubConnection, the static return type of CreateVpnServiceConnection, so
            // every consumer shares this one instance.
            services.AddSingleton(CreateVpnServiceConnection());
            services.AddSingleton<IEnvironmentNameProvider>(env);
            // The installation options hold the tapctl.exe path computed now from the current base
            // directory and environment.
            services.AddSingleton(CreateVpnServiceInstallationOptions(env));
            services.AddSingleton(CreateVpnServiceConnectionOptions());

            // helpers
            services.AddTransient<IProcessHelper, ProcessHelper>();
            services.AddTransient<IWindowsServiceProvider, WindowsServiceProvider>();
            services.AddTransient<IServiceControllerHelper, ServiceControllerHelper>();
            services.AddTransient<ICommandExecutor, CommandExecutor>();
            services.AddTransient<ICommandLineArgumentsParser, CommandLineArgumentsParser>();
            services.AddTransient<IFirewallUninstaller, FirewallUninstaller>();

            // Scans this assembly for MediatR handlers. Every request built in
            // CommandExecutor.GetCommand needs a handler here, or Send throws, and CommandExecutor
            // turns that exception into a failed Result.
            services.AddMediatR(config => config.RegisterServicesFromAssembly(typeof(ContainerConfig).Assembly));
            services.AddAppInsightsAnalytics(configuration);
            services.AddTransient<IArgumentsProvider, CommandLineArgumentsProvider>();
            services.AddTransient<IArgumentParser, ArgumentParser>();

            services.AddTransient<IDatabaseFactory, DatabaseFactory>();
            // The repository factory resolves IDatabaseFactory only when it is first requested, so
            // registration order does not matter as long as both are added before
            // BuildServiceProvider.
            services.AddNetworkAdapterPersistence();
            services.AddTransient<INetworkAdapterRestorer, NetworkAdapterRestorer>();

            services.AddTransient<IRegistryProvider, RegistryProvider>();
            return services.BuildServiceProvider();
        }

        private static IServiceHubConnection CreateVpnServiceConnection()
        {
            var options = new ConnectionOptions("http://localhost:34616/calvelixapplication");
            var authOptionsProvider = new InstanceAuthOptionsProvider("vpn-calvelix-authentication-pipe", TimeSpan.FromSeconds(15));
            return new ServiceHubConnection(options, authOptionsProvider, new ClientConnectionAuthenticator());
        }

        private static VpnServiceConnectionOptions CreateVpnServiceConnectionOptions()
        {
            return new VpnServiceConnectionOptions
            {
                ServiceWaitTimeout = TimeSpan.FromSeconds(75),
            };
        }

        public static void AddNetworkAdapterPersistence(this IServiceCollection serviceCollection)
        {
            var pathToCommonFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

            // The file lives under the machine-wide application data folder, for example
            // C:\ProgramData\Calvelix\networkAdapterConfigurations.dat on a default Windows
            // install.
            var servicePersistenceOptions = new PersistenceOptions
            {
                DbFilePath = Path.Combine(pathToCommonFolder, @"Calvelix\networkAdapterConfigurations.dat"),
                DbPassword = HashProvider.GetHash("NetworkAdapterConfigurationRepository"),
                ConnectionCreationRetryCount = 3,
            };

            // Registered as a singleton factory: the shared database is opened on first resolution
            // and reused for the container's lifetime, and the options object is captured by the
            // closure.
            serviceCollection.AddSingleton<INetworkAdapterConfigurationRepository>((serviceProvider) =>
            {
                var databaseFactory = serviceProvider.GetRequiredService<IDatabaseFactory>();
                var database = databaseFactory.CreateShared(servicePersistenceOptions);
                return new NetworkAdapterConfigurationRepository(database);
            });
        }

        private static VpnServiceInstallationOptions CreateVpnServiceInstallationOptions(EnvironmentNameProvider environment)
        {
            return new VpnServiceInstallationOptions
            {
                TapCtlExePath = GetTapCtlPath(environment),
            };
        }

        private static string GetTapCtlPath(EnvironmentNameProvider environment)
        {
            var operatingSystemFolderName = EnvironmentWrapper.GetResourceFolderNameBasedOnOperationSystem();

            // In debug builds, every ".Vpn.Setup" in the base directory is replaced, so
            // ...\Calvelix.Vpn.Setup\bin\Debug\ becomes ...\Calvelix.Service\bin\Debug\. Release
            // builds look beside the setup executable.
            var serviceExecutablePath = environment.IsDebug
               ? AppDomain.CurrentDomain.BaseDirectory.Replace(".Vpn.Setup", ".Service")
               : AppDomain.CurrentDomain.BaseDirectory;

            // With an OS folder name of "x86", the result is <base>\Resources\x32\tapctl.exe;
            // names that do not contain "x86" are used unchanged.
            return Path.Combine(
                serviceExecutablePath,
                @"Resources",
                operatingSystemFolderName.Replace("x86", "x32"),
                "tapctl.exe");
        }

        private static void AddAppInsightsAnalytics(this IServiceCollection serviceCollection, IConfiguration configuration)
        {
            var assembly = typeof(ContainerConfig).Assembly;

            // If the AppInsightsAnalytics section is missing, Get returns null and the
            // AddSingleton below throws ArgumentNullException, so the container cannot be built
            // without that section.
            var analyticsOptions = configuration.GetSection("AppInsightsAnalytics").Get<AppInsightsAnalyticsOptions>();
            serviceCollection.AddSingleton(analyticsOptions);

            serviceCollection.AddTransient<IProcessHelper, ProcessHelper>();
            serviceCollection.AddTransient<IAppInsightsFactory, AppInsightsFactory>();
            serviceCollection.AddTransient<IAnalyticsLogger, AppInsightsAnalyticsLogger>();

            serviceCollection.AddTransient<IFileSystemService, FileSystemService>();
            serviceCollection.AddTransient(_ => new AssemblyMetadataPropertiesProvider(assembly));
            serviceCollection.AddTransient<CommandLineArgumentsPropertiesProvider>();
            serviceCollection.AddTransient<CustomActionNamePropertiesProvider>();
            serviceCollection.AddTransient<ProcessInfoPropertiesProvider>();

            // GetService returns null for unregistered types; all four providers are registered
            // just above, so the composite receives them non-null and in this order.
            serviceCollection.AddTransient<IGlobalPropertiesProvider>(s => new CompositePropertiesProvider(s
                .GetService<AssemblyMetadataPropertiesProvider>(),
                s.GetService<CommandLineArgumentsPropertiesProvider>(),
                s.GetService<ProcessInfoPropertiesProvider>(),
                s.GetService<CustomActionNamePropertiesProvider>()));

            serviceCollection.AddTransient<IEnvironment, EnvironmentWrapper>();

            // The telemetry client is created on first request by a transient factory resolved
            // from the container, and that single client is then shared.
            serviceCollection.AddSingleton(s =>
            {
                var appInsightsFactory = s.GetService<IAppInsightsFactory>();
                return appInsightsFactory.CreateTelemetryClient();
            });
        }
    }
}
