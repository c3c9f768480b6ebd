using Calvelix.Routing.Models;

namespace Calvelix.Routing.Events;

/// <summary>
/// Event that is published when the active router is about to be changed.
/// </summary>
public record ActiveRouterChanging
{
    /// <summary>
    /// Gets the router type that is planned to be activated.
    /// </summary>
    public required RouterType RouterType { get; init; }
}
