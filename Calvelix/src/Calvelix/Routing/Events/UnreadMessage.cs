/*
 * Event record with a required screen type, set when it is created.
 */
using System;

namespace Calvelix.Routing.Events;

public record UnreadMessage
{
    public required Type InScreen { get; init; }
}
