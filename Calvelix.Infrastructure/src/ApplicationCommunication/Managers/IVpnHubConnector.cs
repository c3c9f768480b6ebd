using Calvelix.Infrastructure.Common.ServiceCommunication.Connectors;

namespace Calvelix.Infrastructure.ApplicationCommunication.Managers;

/// <summary>
/// The connector to the VPN service hub; VpnHubConnector supplies its options.
/// </summary>
public interface IVpnHubConnector : IServiceHubConnector
{
}
