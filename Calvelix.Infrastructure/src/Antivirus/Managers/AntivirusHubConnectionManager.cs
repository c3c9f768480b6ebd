/*
 * Connects to the antivirus service's hub through the shared service connector base class and
 * supplies it with options merged from two configuration records.
 */
using Calvelix.AntivirusService.Contracts;
using Calvelix.AntivirusService.Contracts.FeaturesAvailability;
using Calvelix.AntivirusService.Contracts.Update;
using Calvelix.Communication.Internal.Client.SignalR.Connections;
using Calvelix.Infrastructure.Antivirus.Managers.Interfaces;
using Calvelix.Infrastructure.Antivirus.Options;
using Calvelix.Infrastructure.Antivirus.Setup.Options;
using Calvelix.Infrastructure.Common.ServiceCommunication.Connectors;
using Calvelix.Infrastructure.Common.ServiceCommunication.Options;
using Calvelix.Utilities.OperatingSystem;

namespace Calvelix.Infrastructure.Antivirus.Managers
{
    public class AntivirusHubConnectionManager : ServiceHubConnectorBase, IAntivirusHubConnectionManager
    {
        public AntivirusHubConnectionManager(
            IServiceHubConnection connection,
            IWindowsServiceProvider serviceProvider,
            AntivirusServiceStartUpMonitorOptions serviceStartUpMonitorOptions,
            AntivirusHubConnectionManagerOptions connectionOptions)
            : base(connection, serviceProvider, CreateOptions(serviceStartUpMonitorOptions, connectionOptions))
        {
        }

        /// <summary>
        /// This method is static because it runs inside the base constructor call, before the
        /// instance exists. The service name comes from the start-up monitor settings, while the
        /// retry count and the service start timeout come from the connection settings, so both
        /// records are needed to build the connector.
        /// </summary>
        private static ServiceConnectorOptions CreateOptions(
            AntivirusServiceStartUpMonitorOptions serviceStartUpMonitorOptions,
            AntivirusHubConnectionManagerOptions connectionOptions)
        {
            return new ServiceConnectorOptions
            {
                ServiceName = serviceStartUpMonitorOptions.ServiceName,
                RetryConnectionCount = connectionOptions.RetryConnectionCount,
                ServiceStartTimeout = connectionOptions.ServiceStartTimeout,
            };
        }
    }
}
