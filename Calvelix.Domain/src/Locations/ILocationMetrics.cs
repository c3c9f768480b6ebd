/*
 * Gets the latency for a connection name as a long, and can be cancelled by a token.
 */
namespace Calvelix.Domain.Locations;

public interface ILocationMetrics
{
    Task<long> GetLatencyAsync(string connectionName, CancellationToken token, bool isFastestLocationWithCity = false);
}
