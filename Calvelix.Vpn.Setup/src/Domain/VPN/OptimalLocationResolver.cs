/*
 * Turns a requested location into an OptimalResolveResult. An optimal location that is not yet
 * resolved is replaced by one fetched from the optimal location manager. A location whose transit
 * part is optimal gets a new DoubleLocation whose transit part comes from the manager. Anything
 * else is returned unchanged with IsResolved false. The connection reason decides which manager
 * call is used, and the token is only checked after each fetch completes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Calvelix.Domain.Functional;
using Calvelix.Domain.Locations;

namespace Calvelix.Domain.VPN
{
    public class OptimalLocationResolver : IOptimalLocationResolver
    {
        private readonly IOptimalLocationManager optimalManager;

        public OptimalLocationResolver(IOptimalLocationManager optimalManager)
        {
            this.optimalManager = optimalManager;
        }

        public async Task<OptimalResolveResult> Resolve(Location location, ConnectionReason connectionReason, CancellationToken token)
        {
            if (location.IsOptimal && !location.IsResolved)
            {
                var resolvedLocation = await ResolveOptimalLocation(connectionReason, location.OptimalType, locs => locs.FirstOrDefault());
                // If the manager returns nothing, the original location is kept but IsResolved
                // stays false, so callers can tell a fallback from a real resolution.
                var resolvedNewLocation = resolvedLocation ?? location;
                var newLocationResolved = resolvedLocation != null;

                // The token is not passed to the manager, so the fetch always runs to the end and
                // cancellation only discards its result.
                token.ThrowIfCancellationRequested();

                return Result(Option<Location>.Some(resolvedNewLocation), newLocationResolved);
            }
            else if (location.TransitLocation.HasValue)
            {
                var result = await ResolveFallbackResult(location);
                token.ThrowIfCancellationRequested();
                return result;
            }

            // Non-optimal, already resolved, or no transit location: passed through with
            // IsResolved false.
            return Result(location);
        }

        private async Task<Location> ResolveOptimalLocation(ConnectionReason connectionReason, OptimalLocationType locationType, Func<IEnumerable<Location>, Location> overridenFallback)
        {
            var optimalLocation = await FetchOptimalLocation(connectionReason, locationType, overridenFallback);

            // A null from the manager passes through so Resolve can fall back to the original
            // location.
            return optimalLocation != null ? new Location(optimalLocation, true, locationType) : null;
        }

        private async Task<Location> FetchOptimalLocation(ConnectionReason connectionReason, OptimalLocationType locationType, Func<IEnumerable<Location>, Location> overridenFallback)
        {
            // AutoConnect calls Get with the AlreadyPrefetchedOrRandom fallback. Every other
            // reason uses TryGetExistingOrCached with the Random fallback.
            if (connectionReason == ConnectionReason.AutoConnect)
            {
                return await optimalManager.Get(locationType, overridenFallback, LocationFallbackType.AlreadyPrefetchedOrRandom);
            }
            else
            {
                return await optimalManager.TryGetExistingOrCached(locationType, overridenFallback, LocationFallbackType.Random);
            }
        }

        private async Task<OptimalResolveResult> ResolveFallbackResult(Location location)
        {
            var transitLocation = location.TransitLocation.Value;

            // A fixed, non-optimal transit location needs no lookup, so the location is returned
            // as it is.
            if (!transitLocation.IsOptimal)
            {
                return Result(location);
            }

            // The selector skips any candidate whose ConnectionName matches the location's own, so
            // the fetched transit location never reuses that connection. FirstOrDefault yields
            // null if every candidate matches.
            var locationResult = await optimalManager.Get(transitLocation.OptimalType, locs => locs.FirstOrDefault(loc => loc.ConnectionName != location.ConnectionName), LocationFallbackType.AlreadyPrefetchedOrRandom);

            // A null or non-OptimalLocation result, or a location that is not a DoubleLocation,
            // yields None rather than the original location.
            if (!(locationResult is OptimalLocation resolvedLocation) || !(location is DoubleLocation multiHopLocation))
            {
                return Result(Option<Location>.None);
            }

            var resolveResult = Result(Option<Location>.Some(new DoubleLocation(multiHopLocation, resolvedLocation)), true);

            return resolveResult;
        }

        private static OptimalResolveResult Result(Option<Location> location, bool isResolved = false) => new OptimalResolveResult(location, isResolved);
    }
}
