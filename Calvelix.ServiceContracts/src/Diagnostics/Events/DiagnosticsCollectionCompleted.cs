/*
 * Event reporting a finished diagnostics collection, identified by a required string Id.
 */
using Calvelix.Messaging;

namespace Calvelix.ServiceContracts.Diagnostics.Events;

public record DiagnosticsCollectionCompleted : IEvent
{
    public required string Id { get; init; }
}
