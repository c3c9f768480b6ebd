/*
 * Converts the internal UpdateCompleted event into the contract event, carrying over only Result,
 * UpdateBySystem and FinishedAt; the internal FailureReason is not copied.
 */
using Calvelix.AntivirusService.Messaging;

namespace Calvelix.AntivirusService.Features.Update.Events.Mappers;

public class UpdateCompletedMapper : EventMapper<UpdateCompleted, Contracts.Update.Events.UpdateCompleted>
{
    protected override Contracts.Update.Events.UpdateCompleted MapInternal(UpdateCompleted @event)
    {
        return new Contracts.Update.Events.UpdateCompleted
        {
            Result = @event.Result,
            UpdateBySystem = @event.UpdateBySystem,
            FinishedAt = @event.FinishedAt,
        };
    }
} 
