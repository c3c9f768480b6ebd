/*
 * Connects to the VPN hub service by reusing ServiceHubConnectorBase unchanged. The constructor
 * copies the service name, start timeout and retry count from VpnHubConnectorOptions into the base
 * class's ServiceConnectorOptions; the class adds no members of its own.
 */
using Calvelix.Communication.Internal.Client.SignalR.Connections;
using Calvelix.Infrastructure.ApplicationCommunication.Options;
using Calvelix.Infrastructure.Common.ServiceCommunication.Connectors;
using Calvelix.Infrastructure.Common.ServiceCommunication.Options;
using Calvelix.Utilities.OperatingSystem;

namespace Calvelix.Infrastructure.ApplicationCommunication.Managers;

public class VpnHubConnector : ServiceHubConnectorBase, IVpnHubConnector
{
    public VpnHubConnector(IServiceHubConnection connection, IWindowsServiceProvider serviceProvider, VpnHubConnectorOptions options) : base(connection, serviceProvider, new ServiceConnectorOptions()
    {
        ServiceName = options.ServiceName,
        ServiceStartTimeout = options.ServiceStartTimeout,
        RetryConnectionCount = options.RetryConnectionCount,
    })
    {
    }
}
