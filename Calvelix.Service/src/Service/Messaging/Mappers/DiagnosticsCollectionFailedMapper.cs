using Calvelix.ServiceContracts.Diagnostics.Events;

namespace Calvelix.Service.Messaging.Mappers;

/// <summary>
/// The thrown exception cannot go out as it is (its TargetSite does not serialize), so the client
/// gets a new exception with the same message.
/// </summary>
public class DiagnosticsCollectionFailedMapper : VpnEventMapper<DiagnosticsCollectionFailed, DiagnosticsCollectionFailed>
{
    protected override DiagnosticsCollectionFailed MapInternal(DiagnosticsCollectionFailed @event)
    {
        return new DiagnosticsCollectionFailed { Exception = new Exception(@event.Exception.Message) };
    }
}
