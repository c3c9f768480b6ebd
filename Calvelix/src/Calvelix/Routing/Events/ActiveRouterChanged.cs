using Calvelix.Routing.Models;

namespace Calvelix.Routing.Events;

/// <summary>
/// Event that is published when the active router is changed.
/// </summary>
public record ActiveRouterChanged
{
    /// <summary>
    /// Gets the router type that was activated.
    /// </summary>
    public required RouterType RouterType { get; init; }
}
