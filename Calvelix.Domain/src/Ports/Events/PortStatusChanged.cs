/*
 * Immutable event record carrying a required read-only list of PortStatus values, compared by
 * reference.
 */
using System.Collections.Generic;

namespace Calvelix.Domain.Ports.Events;

public record PortStatusChanged
{
    public required IReadOnlyList<PortStatus> Statuses { get; init; }
}
