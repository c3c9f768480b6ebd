/*
 * Event record reporting a finished update: its result, failure reason, whether the system
 * triggered it, and when it finished.
 */
using TelleRen.Core.Contracts.Update.Models;
using Calvelix.AntivirusService.Contracts.Update.Models;
using Calvelix.Messaging;
using UpdateFailureReason = TelleRen.Core.Contracts.Update.Models.UpdateFailureReason;

namespace Calvelix.AntivirusService.Features.Update.Events;

public record UpdateCompleted : IEvent
{
    /// <summary>
    /// Every object initializer must set all four required properties.
    /// </summary>
    public required UpdaterResult Result { get; init; }
    public required UpdateFailureReason FailureReason { get; init; }
    public required bool UpdateBySystem { get; init; }
    public required DateTime FinishedAt { get; init; }
}
