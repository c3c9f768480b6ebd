/*
 * Entry point that runs the antivirus service under Topshelf. It builds configuration and logging
 * first, then has Topshelf construct AntivirusService, wire start, stop and power events, and
 * apply the name, startup, recovery and timeout settings read from configuration. When the host
 * ends, its exit code becomes the process exit code.
 */
using Calvelix.AntivirusService.HostingEnvironment;
using Calvelix.AntivirusService.HostingEnvironment.Options;
using Calvelix.AntivirusService.HostingEnvironment.System;
using Calvelix.AntivirusService.Configuration;
using Calvelix.Utilities;
using Calvelix.Utilities.Configuration;
using Calvelix.Utilities.Environments;
using Microsoft.Extensions.Configuration;
using NLog;
using System;
using System.Globalization;
using Topshelf;
using Topshelf.Runtime;

namespace Calvelix.AntivirusService;

public static class Program
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    private const string ServiceDisplayName = "Calvelix Antivirus";

    private const string ServiceDescription =
        "This service is essential for the app to function, as it allows to enable antivirus and makes sure all the necessary configurations are up to date.";

    public static void Main()
    {
        var environmentNameProvider = new EnvironmentNameProvider();
        IConfiguration configuration = AppConfigurationBuilder.BuildByConfigurationFiles(environmentNameProvider);

        LoggingConfig.ConfigureLogging(environmentNameProvider);

        var exitCode = HostFactory.Run(hostConfig =>
        {
            hostConfig.Service<IAntivirusService>(serviceConfig =>
            {
                // Configuration and the environment provider are created once in Main and shared
                // with the service instance.
                serviceConfig.ConstructUsing(_ => new HostingEnvironment.AntivirusService(configuration, environmentNameProvider));

                // Start is not awaited: the callback returns once Start first yields, and the web
                // host keeps running on that task until Stop cancels it.
                serviceConfig.WhenStarted(service => { service.Start().ConfigureAwait(false); });
                serviceConfig.WhenStopped(service => { service.Stop(); });

                SystemEventNotifierConfigurator.ConfigurePowerEvents(hostConfig, serviceConfig);
            });

            // Read once from the Service section and used for the service name and the recovery
            // settings below.
            var serviceOptions = configuration.CreateOptions<ServiceOptions>("Service");

            hostConfig.SetServiceName(serviceOptions.ServiceName);
            hostConfig.SetDisplayName(ServiceDisplayName);
            hostConfig.SetDescription(ServiceDescription);

            hostConfig.StartAutomatically();
            hostConfig.OnException(ex => _logger.Error(ex));

            // The three restart delays apply to the first, second and third failure in turn; the
            // failure count resets after the configured number of days.
            hostConfig.EnableServiceRecovery(c =>
            {
                c.RestartService(serviceOptions.ServiceFirstRestartDelay);
                c.RestartService(serviceOptions.ServiceSecondRestartDelay);
                c.RestartService(serviceOptions.ServiceThirdRestartDelay);

                c.SetResetPeriod(serviceOptions.ServiceResetCrashTimerInDays);
            });

            hostConfig.SetStartTimeout(configuration.GetValue<TimeSpan>("StartTimeout"));
        });

        // The Topshelf exit code enum is converted to its underlying integer value for
        // Environment.Exit.
        var exitCodeValue = (int)Convert.ChangeType(exitCode, exitCode.GetTypeCode(), CultureInfo.InvariantCulture);
        Environment.Exit(exitCodeValue);
    }
}
