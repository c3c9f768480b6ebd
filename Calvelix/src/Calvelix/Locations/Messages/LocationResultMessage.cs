/*
 * Record message that bundles a Location with a LocationPurpose and a ConnectionChangeIntent
 * through init-only properties.
 */
using Calvelix.Domain.Analytics.EventsParameters.VpnEvents;
using Calvelix.Domain.Locations;
using LocationPurpose = Calvelix.Locations.Enums.LocationPurpose;

namespace Calvelix.Locations.Messages;

/// <summary>
/// Because each property is required, an object initializer that leaves out any of the three fails
/// to compile.
/// </summary>
public record LocationResultMessage
{
    public required ConnectionChangeIntent ConnectionIntent { get; init; }
    public required LocationPurpose Purpose { get; init; }
    public required Location Location { get; init; }
};
