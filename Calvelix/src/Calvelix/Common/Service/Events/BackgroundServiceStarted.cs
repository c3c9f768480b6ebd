/*
 * Record carrying a service name and id; both are required and can only be set at creation.
 */
namespace Calvelix.Common.Service.Events;

public record BackgroundServiceStarted
{
    public required string ServiceName { get; init; }

    public required int ServiceId { get; init; }
}
