/*
 * Event published after an install attempt, stating whether it succeeded.
 */
using Calvelix.Messaging;

namespace Calvelix.Service.Features.Bypasser.Events;

public record BypasserInstallationFinished : IEvent
{
    public bool WasSuccess { get; init; }
}
