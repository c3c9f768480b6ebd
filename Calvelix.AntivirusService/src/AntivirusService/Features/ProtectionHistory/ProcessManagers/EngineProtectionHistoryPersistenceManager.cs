/*
 * Turns setup and update events into protection history entries. SetupFinished and UpdateCompleted
 * messages each map to an item type, with optional details, that is passed to PersistHistoryItem
 * from the base class; the base class receives the event aggregator, buffer and time provider.
 * Failed setups and successful updates add nothing.
 */
using TelleRen.Persistence.Contracts.ProtectionHistory.Models;
using Calvelix.AntivirusService.Features.ProtectionHistory.Buffering;
using Calvelix.AntivirusService.Features.Setup.Events;
using Calvelix.AntivirusService.Features.Update.Events;
using Calvelix.AntivirusService.Features.Update.Mappers;
using Calvelix.Messaging;
using Calvelix.Utilities.Timing;

namespace Calvelix.AntivirusService.Features.ProtectionHistory.ProcessManagers;

public class EngineProtectionHistoryPersistenceManager :
    ProtectionHistoryPersistenceManagerBase,
    IHandle<SetupFinished>,
    IHandle<UpdateCompleted>
{
    public EngineProtectionHistoryPersistenceManager(
        IEventAggregator eventAggregator,
        IProtectionHistoryItemBuffer protectionHistoryItemBuffer,
        ITimeProvider timeProvider)
        : base(eventAggregator, protectionHistoryItemBuffer, timeProvider)
    {
    }

    public async Task HandleAsync(SetupFinished message, CancellationToken cancellationToken)
    {
        // A failed setup adds no entry at all, neither installed nor repaired.
        if (!message.WasSuccess)
        {
            return;
        }

        // Only SetupReason.Install is recorded as an installation. Every other reason is recorded
        // as a repair.
        await PersistHistoryItem(
           message.SetupReason == TelleRen.Core.Contracts.Setup.SetupReason.Install
               ? ProtectionHistoryItemType.AntivirusInstalled
               : ProtectionHistoryItemType.AntivirusRepaired);
    }

    public async Task HandleAsync(UpdateCompleted message, CancellationToken cancellationToken)
    {
        // Only failed updates not flagged UpdateBySystem are recorded. For example, FailureReason
        // None, or any update with UpdateBySystem true, returns without an entry. Recorded
        // failures still use the UpdateCompleted item type, with the mapped failure reason in the
        // details.
        if (message.FailureReason != TelleRen.Core.Contracts.Update.Models.UpdateFailureReason.None
            && !message.UpdateBySystem)
        {
            var details = new UpdateCompletedProtectionHistoryDetails
            {
                FailureReason = message.FailureReason.ToPersistence()
            };

            await PersistHistoryItem(ProtectionHistoryItemType.UpdateCompleted, details);
        }
    }
}
