/*
 * Event record carrying a single lock flag that callers must set.
 */
using System.Diagnostics.CodeAnalysis;

namespace Calvelix.Domain.Computer.Events;

public record SessionSwitched
{
    public required bool IsLocked { get; init; }
}
