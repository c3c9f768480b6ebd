/*
 * Event record carrying the read-only list of available features, which must be set when the event
 * is created.
 */
using System.Collections.Generic;

namespace Calvelix.Domain.Features.FeaturesAvailability.Events
{
    public record AvailableFeaturesChanged
    {
        public required IReadOnlyList<AvailableFeature> AvailableFeatures { get; init; }
    }
}
