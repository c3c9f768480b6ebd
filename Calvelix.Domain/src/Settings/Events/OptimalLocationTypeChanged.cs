/*
 * Record carrying one required OptimalLocationType value, assigned in the object initializer and
 * unchangeable afterwards.
 */
using Calvelix.Domain.Locations;

namespace Calvelix.Domain.Settings.Events;

public record OptimalLocationTypeChanged
{
    public required OptimalLocationType OptimalType { get; init; }
}
