/*
 * Outcome of one network check: its start and finish times and whether the network responded.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Calvelix.Infrastructure.Network.Events;

public record NetworkChecked
{
    public required DateTimeOffset StartedAt { get; init; }
    public required DateTimeOffset FinishedAt { get; init; }
    public required bool IsAvailable { get; init; }
}
