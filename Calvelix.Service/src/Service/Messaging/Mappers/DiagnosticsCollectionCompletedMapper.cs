/*
 * Identity mapper that lets DiagnosticsCollectionCompleted events reach hub clients as the very
 * same object, with no conversion.
 */
using Calvelix.ServiceContracts.Diagnostics.Events;

namespace Calvelix.Service.Messaging.Mappers;

public class DiagnosticsCollectionCompletedMapper : VpnEventMapper<DiagnosticsCollectionCompleted, DiagnosticsCollectionCompleted>
{
    protected override DiagnosticsCollectionCompleted MapInternal(DiagnosticsCollectionCompleted @event)
    {
        return @event;
    }
}
