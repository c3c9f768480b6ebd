/*
 * Resolves a location and connection reason into an OptimalResolveResult; the call is cancellable.
 */
using Calvelix.Domain.Locations;

namespace Calvelix.Domain.VPN;

public interface IOptimalLocationResolver
{
    Task<OptimalResolveResult> Resolve(Location location, ConnectionReason connectionReason, CancellationToken token);
}
