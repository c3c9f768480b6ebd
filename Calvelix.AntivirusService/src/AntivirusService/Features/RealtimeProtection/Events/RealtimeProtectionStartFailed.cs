/*
 * Event that carries a start-failure reason and an exception. Both are set only in the constructor
 * and are read-only afterward.
 */
using TelleRen.Core.Contracts.RealtimeProtection.Models;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.RealtimeProtection.Events;

public class RealtimeProtectionStartFailed : IEvent
{
    public RealtimeProtectionStartFailed(RealtimeProtectionStartFailureReason reason, Exception exception)
    {
        Reason = reason;
        Exception = exception;
    }

    public RealtimeProtectionStartFailureReason Reason { get; }

    public Exception Exception { get; }
}
