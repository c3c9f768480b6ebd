/*
 * Turns the updater's UpdateStarting and UpdateFinished .NET events into messaging events and
 * hands them to the base class's PublishAndForget. Handlers are attached in the constructor, so
 * updates that finish before this object is built produce no messages. The updater's TelleRen
 * result is translated into the contract UpdaterResult along the way.
 */
using TelleRen.Core.Contracts.Update;
using Calvelix.AntivirusService.Contracts.Update.Models;
using Calvelix.AntivirusService.Messaging;
using Calvelix.Messaging;
using UpdaterResult = Calvelix.AntivirusService.Contracts.Update.Models.UpdaterResult;
using UpdateResult = TelleRen.Core.Contracts.Update.Models.UpdateResult;
 
namespace Calvelix.AntivirusService.Features.Update.Events;
 
public class UpdaterEventsPublisher : AntivirusEventsPublisherBase
{
    public UpdaterEventsPublisher(IEventAggregator eventAggregator, IUpdater updater) : base(eventAggregator)
    {
        SubscribeToEvents(updater);
    }
 
    private void SubscribeToEvents(IUpdater updater)
    {
        updater.UpdateStarting += (_, _) => PublishAndForget(new UpdateStarting());
 
        // IsSystemUpdate is copied into UpdateBySystem, and FinishedAt is the value UpdateManager
        // later stores as the last update date.
        updater.UpdateFinished +=
            (_, e) => PublishAndForget(new UpdateCompleted
            {
                Result = Map(e.Result),
                FailureReason = e.FailureReason,
                FinishedAt = e.FinishedAt,
                UpdateBySystem = e.IsSystemUpdate
            });
    }
 
    /// <summary>
    /// Any result other than success or error, including values added later, is reported as
    /// nothing to update.
    /// </summary>
    private static UpdaterResult Map(UpdateResult result) => result switch
    {
        UpdateResult.Success => Contracts.Update.Models.UpdaterResult.Success,
        UpdateResult.Error => Contracts.Update.Models.UpdaterResult.Error,
        _ => Contracts.Update.Models.UpdaterResult.NothingToUpdate
    };
}
