/*
 * Declares an event record implementing IEvent, whose single property is a required Id string.
 */
using Calvelix.Messaging;
using Calvelix.Infrastructure.Diagnostics.Contracts;

namespace Calvelix.ServiceContracts.Diagnostics
{
    public record DiagnosticsCollectionCompleted : IEvent
    {
        public required string Id { get; init; }
    }
}
