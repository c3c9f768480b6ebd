namespace Calvelix.API.Clients;

public interface IAntivirusProxyHealthCheckClient
{
    /// <summary>
    /// Answers whether the antivirus proxy is healthy. It takes no cancellation token.
    /// </summary>
    Task<bool> IsProxyHealthy();
}
