/*
 * Immutable message record whose only data is a required location type.
 */
using Calvelix.Domain.Locations;

namespace Calvelix.Locations.Messages
{
    public record NavigateToLocationsTab
    {
        public required LocationType LocationType { get; init; }
    }
}
