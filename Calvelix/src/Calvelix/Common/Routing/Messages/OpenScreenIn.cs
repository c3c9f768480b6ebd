/*
 * Message record pairing a target RouterType with a Screen instance, both required.
 */
using Caliburn.Micro;
using Calvelix.Routing.Models;

namespace Calvelix.Common.Routing.Messages;

public record OpenScreenIn
{
    public required RouterType RouterType { get; init; }
    public required Screen Screen { get; init; }
}
