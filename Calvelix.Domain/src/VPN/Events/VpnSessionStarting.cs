using System;
using Calvelix.Domain.Analytics.EventsParameters.VpnEvents;

namespace Calvelix.Domain.VPN.Events;

/// <summary>
/// Published when a new VPN session begins, before the connection is made.
/// </summary>
public record VpnSessionStarting
{
    public Guid SessionId { get; init; }
    public ConnectionChangeIntent AnalyticsLabel { get; init; }
    public DateTimeOffset CreatedAt { get; init; }
}
