/*
 * Event record saying the background service is not running, with the reason.
 */
using Calvelix.Domain.ServiceNotRunning;

namespace Calvelix.Application.BackgroundService.Events;

public record BackgroundServiceNotRunning
{
    public required ServiceNotRunningEventArgs Reason { get; init; }
}
