/*
 * Message record carrying one required RouterType that names the router it targets.
 */
using Calvelix.Routing.Models;

namespace Calvelix.Common.Routing.Messages;

public record GoToInitialScreen
{
    public required RouterType RouterType { get; init; }
}
