/*
 * Immutable record linking a connection id to its location, with an optional shut-down time.
 */
#region

using System;
using System.Diagnostics.CodeAnalysis;
using Calvelix.Domain.Locations;

#endregion

namespace Calvelix.Domain.Settings;

public record ConnectionAutoRecoveryDetails
{
    public required Guid ConnectionId { get; init; }

    public required Location Location { get; init; }

    /// <summary>
    /// Optional, unlike the two required members, so it stays null unless set at initialization.
    /// </summary>
    public DateTimeOffset? ShutDownAt { get; init; }
}
