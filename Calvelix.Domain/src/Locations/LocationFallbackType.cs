/*
 * Lists fallback choices; AlreadyPrefetchedOrRandom is value 0 and so equals
 * default(LocationFallbackType).
 */
namespace Calvelix.Domain.Locations
{
    public enum LocationFallbackType
    {
        AlreadyPrefetchedOrRandom,
        Random,
        UnresolvedOptimal,
    }
}
