/*
 * Message record carrying an existing Screen instance, which must be supplied.
 */
using Caliburn.Micro;

namespace Calvelix.Common.Routing.Messages;

public record OpenScreen
{
    public required Screen Screen { get; init; }
}
