/*
 * Event reporting a failed diagnostics collection; the required Exception property carries the
 * error.
 */
using System;
using Calvelix.Messaging;

namespace Calvelix.ServiceContracts.Diagnostics.Events;

public record DiagnosticsCollectionFailed : IEvent
{
    public required Exception Exception { get; init; }
}
