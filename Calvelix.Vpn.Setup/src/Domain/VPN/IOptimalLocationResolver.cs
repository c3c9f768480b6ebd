using System.Threading;
using System.Threading.Tasks;
using Calvelix.Domain.Locations;

namespace Calvelix.Domain.VPN
{
    /// <summary>
    /// Resolves location which is invalid due to maintainance. Resolving actually means detecting optimal location.
    /// </summary>
    public interface IOptimalLocationResolver
    {
        /// <summary>
        /// Cancellable through token; the outcome comes back as a result object, not a bare
        /// Location.
        /// </summary>
        Task<OptimalResolveResult> Resolve(Location location, ConnectionReason connectionReason, CancellationToken token);
    }
}
