using Calvelix.Infrastructure.Common.ServiceCommunication.Connectors;

namespace Calvelix.Infrastructure.Antivirus.Managers.Interfaces
{
    /// <summary>
    /// The connector to the antivirus service hub; AntivirusHubConnectionManager supplies its options.
    /// </summary>
    public interface IAntivirusHubConnectionManager : IServiceHubConnector
    {
    }
}
