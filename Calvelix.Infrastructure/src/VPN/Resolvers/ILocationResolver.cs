/*
 * Resolves a regular or manual location to a string asynchronously.
 */
using Calvelix.Domain.Locations;

namespace Calvelix.Infrastructure.VPN.Resolvers;

public interface ILocationResolver
{
    Task<string> Resolve(Location location);
    Task<string> Resolve(ManualLocation location);
}
