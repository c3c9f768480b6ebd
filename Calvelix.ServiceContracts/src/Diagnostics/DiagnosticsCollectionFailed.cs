/*
 * Defines a record type with no data that implements IEvent.
 */
using Calvelix.Messaging;

namespace Calvelix.ServiceContracts.Diagnostics;

/// <summary>
/// With no members, any two instances of this exact type compare equal.
/// </summary>
public record DiagnosticsCollectionFailed : IEvent
{
    public DiagnosticsCollectionFailed()
    {
    }
}
