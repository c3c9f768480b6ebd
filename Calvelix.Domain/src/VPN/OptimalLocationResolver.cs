/*
 * Turns a location that may only say "optimal" into a concrete one by querying the optimal
 * location manager. A single optimal location that is not yet resolved goes through
 * ResolveSingleLocation, whose manager call depends on the connection reason. A location with a
 * transit location goes through ResolveMultiHop, which resolves the transit part so it differs
 * from the location's own connection. Anything else passes through unchanged with IsResolved
 * false. Cancellation is checked only after the manager call returns, so a cancelled request still
 * waits for the lookup and then throws.
 */
using Calvelix.Domain.Locations;
using Calvelix.Utilities.Functional;

namespace Calvelix.Domain.VPN;

public class OptimalLocationResolver : IOptimalLocationResolver
{
    private readonly IOptimalLocationManager _optimalManager;

    public OptimalLocationResolver(IOptimalLocationManager optimalManager)
    {
        _optimalManager = optimalManager;
    }

    public async Task<OptimalResolveResult> Resolve(Location location, ConnectionReason connectionReason,
        CancellationToken token)
    {
        // An optimal location that is already resolved fails this test and falls through to the
        // multi-hop check, so it is never resolved twice.
        var isOptimalSingleLocation = location is {IsOptimal: true, IsResolved: false};
        var isOptimalMultiHopLocation = location.TransitLocation.HasValue;

        if (isOptimalSingleLocation)
        {
            var resolvedLocation = await ResolveSingleLocation(
                connectionReason,
                location.OptimalType,
                locations => locations.FirstOrDefault());

            var isResolved = resolvedLocation != null;
            // If the manager finds nothing, the original optimal location is returned as Some with
            // IsResolved false rather than as None.
            var newLocation = resolvedLocation ?? location;
            
            token.ThrowIfCancellationRequested();

            return CreateResult(Option<Location>.Some(newLocation), isResolved);
        }

        if (!isOptimalMultiHopLocation)
        {
            return CreateResult(location);
        }

        var result = await ResolveMultiHop(location);
        token.ThrowIfCancellationRequested();

        return result;
    }

    private async Task<Location?> ResolveSingleLocation(ConnectionReason connectionReason, OptimalLocationType type,
        Func<IEnumerable<Location>, Location?> filter)
    {
        var location = await GetSingleLocation(connectionReason, type, filter);
        // Wraps the found location in a new Location flagged true together with the requested
        // optimal type, so the caller can still tell which kind of optimal choice produced it.
        return location is not null ? new Location(location, true, type) : null;
    }

    private async Task<Location?> GetSingleLocation(ConnectionReason connectionReason, OptimalLocationType type,
        Func<IEnumerable<Location>, Location?> filter)
    {
        // Auto-connect fetches through Get with an already-prefetched-or-random fallback; every
        // other reason only reuses an existing or cached result, falling back to random.
        if (connectionReason == ConnectionReason.AutoConnect)
        {
            return await _optimalManager.Get(
                type,
                filter,
                LocationFallbackType.AlreadyPrefetchedOrRandom,
                false);
        }

        return await _optimalManager.TryGetExistingOrCached(type, filter, LocationFallbackType.Random);
    }

    private async Task<OptimalResolveResult> ResolveMultiHop(Location location)
    {
        // Safe to unwrap because Resolve calls this only after TransitLocation.HasValue was true.
        var multiHopLocation = location.TransitLocation!.Value;

        if (!multiHopLocation.IsOptimal)
        {
            return CreateResult(location);
        }

        // The filter skips any candidate whose ConnectionName equals the outer location's, so
        // transit and exit cannot resolve to the same connection; a result that is not an
        // OptimalLocation becomes null through the as cast.
        var optimal = await _optimalManager
            .Get(
                multiHopLocation.OptimalType,
                locations => locations.FirstOrDefault(l => l.ConnectionName != location.ConnectionName),
                LocationFallbackType.AlreadyPrefetchedOrRandom,
                false)
            as OptimalLocation;

        // Unlike the single-location path, a failure here returns None rather than the original
        // location, and so does a location that is not a DoubleLocation.
        if (optimal == null || location is not DoubleLocation doubleLocation)
        {
            return CreateResult(Option<Location>.None);
        }

        var resolvedMultiHopLocation = new DoubleLocation(doubleLocation, optimal);

        return CreateResult(Option<Location>.Some(resolvedMultiHopLocation), true);
    }

    private static OptimalResolveResult CreateResult(Option<Location> location, bool isResolved = false)
        => new OptimalResolveResult(location, isResolved);
}

/// <summary>
/// Pairs the possibly empty resolved location with a flag that is true only when a manager lookup
/// actually produced it.
/// </summary>
public struct OptimalResolveResult
{
    public OptimalResolveResult(Option<Location> location, bool isResolved)
    {
        Location = location;
        IsResolved = isResolved;
    }

    public Option<Location> Location { get; }
    public bool IsResolved { get; }
}
