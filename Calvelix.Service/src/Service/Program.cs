/*
 * Loads configuration files for the detected environment, reads the service options from them and
 * configures logging, then hands control to a Topshelf host that runs CalvelixService as a Windows
 * service. The options supply the service name, the recovery settings and the start timeout, so
 * they must be read before HostFactory.Run builds the host. When the host stops, its exit code
 * becomes the process exit status.
 */
using Microsoft.Extensions.Configuration;
using Calvelix.Utilities.Configuration;
using Calvelix.Utilities.Environments;
using Calvelix.Utilities;
using Calvelix.Service.Constants;
using Calvelix.Service.Logging;
using Calvelix.Service.Recovery;
using System;
using System.Globalization;
using Calvelix.Service.Startup;
using Topshelf;

namespace Calvelix.Service;

public class Program
{
    private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();
    private const string ServiceDisplayName = "Calvelix Service";
    private const string ServiceDescription = "This service is essential for the app to function, as it allows to enable VPN connection and makes sure all the necessary configurations are up to date.";

    public static void Main()
    {
        var environment = new EnvironmentNameProvider();
        var configuration = AppConfigurationBuilder.BuildByConfigurationFiles(environment);

        var serviceOptions = configuration.CreateOptions<ServiceOptions>(ServiceOptions.ConfigurationSection);
        Log.Configure(environment);

        var topshelfExitCode = HostFactory.Run(configure =>
        {
            configure.Service<CalvelixService>(
                configurator =>
                {
                    // The same environment object that drove configuration and logging is passed
                    // to the service.
                    configurator.ConstructUsing(() => new CalvelixService(environment));
                    configurator.WhenStarted(service => service.Start().ConfigureAwait(false));
                    configurator.WhenStopped(service => service.Stop().ConfigureAwait(false));
                });
            configure.SetServiceName(serviceOptions.ServiceName);
            configure.SetDisplayName(ServiceDisplayName);
            configure.SetDescription(ServiceDescription);

            configure.StartAutomatically();

            // Exceptions raised inside the host are logged here.
            configure.OnException(exception =>
                {
                    _logger.Error(exception);
                });

            configure.EnableServiceRecovery(recovery =>
            {
                recovery.Configure(serviceOptions);
            });

            configure.SetStartTimeout(serviceOptions.StartTimeout);
        });

        // GetTypeCode on an enum reports its underlying integer type, so ChangeType yields that
        // integer; for example, an Ok exit code becomes 0 before the cast.
        var exitCode = (int)Convert.ChangeType(topshelfExitCode, topshelfExitCode.GetTypeCode(), CultureInfo.InvariantCulture);

        // Exiting explicitly makes the process status reflect the Topshelf outcome.
        Environment.Exit(exitCode);
    }
}
