/*
 * Message record whose required RouterType must be set when it is created.
 */
using Calvelix.Routing.Models;

namespace Calvelix.Common.Routing.Messages;

public record GoToRouter
{
    public required RouterType RouterType { get; init; }
}
