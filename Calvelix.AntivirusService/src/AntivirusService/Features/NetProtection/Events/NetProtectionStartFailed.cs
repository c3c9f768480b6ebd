using Calvelix.AntivirusService.Contracts.NetProtection.Models;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.NetProtection.Events;

public record NetProtectionStartFailed : IEvent
{
    public required NetProtectionStartFailureReason Reason { get; init; }
    /// <summary>
    /// Optional; the analytics manager logs it only for engine errors and engine connection
    /// failures.
    /// </summary>
    public Exception? Exception { get; init; }
}
