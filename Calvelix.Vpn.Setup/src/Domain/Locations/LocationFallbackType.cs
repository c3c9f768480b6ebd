/*
 * Lists fallback choices; AlreadyPrefetchedOrRandom is 0, matching the default used in
 * IOptimalLocationManager.
 */
namespace Calvelix.Domain.Locations
{
    public enum LocationFallbackType
    {
        AlreadyPrefetchedOrRandom,
        Random,
        UnresolvedOptimal
    }
}
