/*
 * Immutable record that carries one Location in NewLocation, which every object initializer must
 * set because it is required.
 */
using Calvelix.Domain.Locations;

namespace Calvelix.Domain.Settings.Events;

public record AutoConnectLocationChanged
{
    public required Location NewLocation { get; init; }
}
