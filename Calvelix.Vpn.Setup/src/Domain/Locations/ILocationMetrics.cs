/*
 * Declares a cancellable async latency lookup by connection name that returns a long.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.Domain.Locations
{
    public interface ILocationMetrics
    {
        Task<long> GetLatencyAsync(string connectionName, CancellationToken token);
    }
}
