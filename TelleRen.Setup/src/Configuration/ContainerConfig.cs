/*
 * Builds the dependency-injection container for the setup program. One environment name provider
 * is created up front and used for three things: loading the configuration files, computing the
 * service exe path and computing the webcam driver .inf path. The two paths are registered as
 * singleton option objects, while helpers and device managers are transient. MediatR handlers are
 * found by scanning this assembly, and Application Insights analytics is registered from the
 * "AppInsightsAnalytics" configuration section. Each path depends on IsDebug: debug builds rewrite
 * the build output directory into a sibling project tree, and release builds use install
 * locations.
 */
using MediatR;
using Microsoft.ApplicationInsights;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TelleRen.DeviceCommunication.Webcam.Management;
using TelleRen.DeviceCommunication.Webcam.Setup;
using TelleRen.Setup.Commands;
using TelleRen.Setup.Options;
using Calvelix.Utilities;
using Calvelix.Utilities.Configuration;
using Calvelix.Utilities.Environments;
using Calvelix.Utilities.FileSystem;
using Calvelix.Utilities.OperatingSystem;
using Calvelix.Utilities.Registries;
using Calvelix.Utilities.SystemProcesses;
using Calvelix.Utilities.Windows.Analytics;
using Calvelix.Utilities.Windows.Analytics.AppInsights;
using Calvelix.Utilities.Windows.Analytics.AppInsights.Options;
using Calvelix.Utilities.Windows.Analytics.AppInsights.PropertiesProviders;
using Calvelix.Utilities.Windows.Parsing;

namespace TelleRen.Setup.Configuration
{
    public static class ContainerConfig
    {
        public static ServiceProvider BuildServiceProvider()
        {
            var serviceCollection = new ServiceCollection();
            var environmentProvider = new EnvironmentNameProvider();
            // This same provider instance is registered below as a singleton, so the configuration
            // loading and the later consumers agree on the environment.
            var configuration = AppConfigurationBuilder.BuildByConfigurationFiles(environmentProvider, "telleren.setup");

            _ = serviceCollection.AddSingleton<IEnvironmentNameProvider>(environmentProvider);
            // Both paths are computed once while the container is built, so every resolve returns
            // the same option object.
            _ = serviceCollection.AddSingleton(CreateAntivirusServiceInstallationOptions(environmentProvider));
            _ = serviceCollection.AddSingleton(CreateWebCamProtectionDriverSetupOptions(environmentProvider));

            // Transient registrations give a new instance on each resolve; Program resolves
            // ICommandExecutor and ICommandLineArgumentsParser from this list.
            _ = serviceCollection.AddTransient<IProcessHelper, ProcessHelper>();
            _ = serviceCollection.AddTransient<ICommandExecutor, CommandExecutor>();
            _ = serviceCollection.AddTransient<IWebcamDriverSetup, WebcamDriverSetup>();
            _ = serviceCollection.AddTransient<IDriverSetupControl, DriverSetupControl>();
            _ = serviceCollection.AddTransient<IRegistryProvider, RegistryProvider>();
            _ = serviceCollection.AddTransient<IDriverProvider, DriverProvider>();
            _ = serviceCollection.AddTransient<IFileSystemService, FileSystemService>();
            _ = serviceCollection.AddTransient<IWebcamDeviceManager, WebcamDeviceManager>();
            _ = serviceCollection.AddTransient<IDeviceControl, DeviceControl>();
            _ = serviceCollection.AddTransient<ICommandLineArgumentsParser, CommandLineArgumentsParser>();

            // Registers the request handlers found in this assembly, which the Send calls in
            // CommandExecutor depend on.
            _ = serviceCollection.AddMediatR(config => config.RegisterServicesFromAssembly(typeof(ContainerConfig).Assembly));

            // This must run before BuildServiceProvider, because registrations added afterwards
            // would not reach the returned provider; CommandExecutor and Program both need
            // IAnalyticsLogger.
            serviceCollection.AddAppInsightsAnalytics(configuration);

            // Program stores the returned provider in a static field and uses it for the rest of
            // the process.
            return serviceCollection.BuildServiceProvider();
        }

        private static void AddAppInsightsAnalytics(this IServiceCollection serviceCollection, IConfiguration configuration)
        {
            // The setup assembly itself is used, so AssemblyMetadataPropertiesProvider reports
            // this executable's metadata.
            var appInsightsAssemblyType = typeof(ContainerConfig).Assembly;

            // Binds the section once into an options object, which is registered as a singleton so
            // every consumer sees the same values.
            var appInsightsOptions = configuration.GetSection(key: "AppInsightsAnalytics").Get<AppInsightsAnalyticsOptions>();

            _ = serviceCollection.AddSingleton(appInsightsOptions);
            _ = serviceCollection.AddTransient<IAppInsightsFactory, AppInsightsFactory>();
            _ = serviceCollection.AddTransient<IAnalyticsLogger, AppInsightsAnalyticsLogger>();
            _ = serviceCollection.AddTransient(_ => new AssemblyMetadataPropertiesProvider(appInsightsAssemblyType));
            _ = serviceCollection.AddTransient<CommandLineArgumentsPropertiesProvider>();
            _ = serviceCollection.AddTransient<ProcessInfoPropertiesProvider>();
            _ = serviceCollection.AddTransient<CustomActionNamePropertiesProvider>();
            // Combines the four providers into one IGlobalPropertiesProvider; each is resolved
            // from the container, so its own dependencies, such as IEnvironment, must also be
            // registered here.
            _ = serviceCollection.AddTransient<IGlobalPropertiesProvider>(s => new CompositePropertiesProvider(
                s.GetService<AssemblyMetadataPropertiesProvider>()!,
                s.GetService<CommandLineArgumentsPropertiesProvider>()!,
                s.GetService<ProcessInfoPropertiesProvider>()!,
                s.GetService<CustomActionNamePropertiesProvider>()!));
            _ = serviceCollection.AddTransient<IEnvironment, EnvironmentWrapper>(); // For process info property provider
            // A factory-based singleton is created on first resolve and then shared, so only one
            // telemetry client exists per provider even though IAppInsightsFactory is transient.
            _ = serviceCollection.AddSingleton(s => s.GetService<IAppInsightsFactory>()!.CreateTelemetryClient());
        }

        /// <summary>
        /// The file name comes from the static AntivirusServiceExeName, so only the directory
        /// differs between debug and release.
        /// </summary>
        private static AntivirusServiceInstallationOptions CreateAntivirusServiceInstallationOptions(EnvironmentNameProvider environment) => new()
        {
            AntivirusServiceExePath = GetAntivirusServiceExePath(environment, AntivirusServiceInstallationOptions.AntivirusServiceExeName),
        };

        /// <summary>
        /// Path.Combine with a single argument returns that string unchanged, so the options hold
        /// exactly the path from GetWebCamProtectionDriverPath.
        /// </summary>
        private static DriverSetupOptions CreateWebCamProtectionDriverSetupOptions(EnvironmentNameProvider environment)
        {
            string driverSetupFileInfPath = Path.Combine(
                GetWebCamProtectionDriverPath(environment));

            return new DriverSetupOptions(driverSetupFileInfPath);
        }

        /// <summary>
        /// Both branches end in Resources\WebcamDriver\valvotor.inf, and only the base directory
        /// differs.
        /// </summary>
        private static string GetWebCamProtectionDriverPath(EnvironmentNameProvider environment)
        {
            // The debug Replace needs the exact backslash-delimited segment; if BaseDirectory does
            // not contain it, Replace leaves the path unchanged and the .inf is expected under the
            // build output itself.
            if (environment.IsDebug)
            {
                // Debug mode
                var projectDir = AppDomain.CurrentDomain.BaseDirectory.Replace("\\antivirus\\TelleRen.Setup\\bin\\Debug\\", "\\Calvelix.AntivirusService\\");
                // E.g. C:\src\antivirus\TelleRen.Setup\bin\Debug\net8.0\ becomes
                // C:\src\Calvelix.AntivirusService\net8.0\Resources\WebcamDriver\valvotor.inf.
                return Path.Combine(projectDir, "Resources", "WebcamDriver", "valvotor.inf");
            }
            else
            {
                // If we are not in debug mode.
                string appDataPath = Path.Combine(Environment.GetFolderPath(EnvironmentWrapper.GetApplicationSpecialFolder), "Calvelix");
                // The folder comes from EnvironmentWrapper.GetApplicationSpecialFolder, plus
                // Calvelix\Resources\WebcamDriver\valvotor.inf.
                return Path.Combine(appDataPath, "Resources", "WebcamDriver", "valvotor.inf");
            }
        }

        /// <summary>
        /// Unlike the driver path, debug keeps bin\Debug:
        /// C:\src\antivirus\TelleRen.Setup\bin\Debug\net8.0\ becomes
        /// C:\src\Calvelix.AntivirusService\bin\Debug\net8.0\Calvelix.AntivirusService.exe.
        /// Otherwise the service exe must sit next to this binary.
        /// </summary>
        private static string GetAntivirusServiceExePath(EnvironmentNameProvider environment, string serviceName) => environment.IsDebug
                ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory
                        .Replace(@"antivirus\TelleRen.Setup", "Calvelix.AntivirusService"),
                    serviceName)
                : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, serviceName);
    }
}
