/*
 * Records realtime protection activity in protection history. It handles realtime protection
 * status changes and newly added threats and drops the events that should not be recorded. Each
 * remaining event is mapped into a persistence details object and handed, with its item type, to
 * the inherited PersistHistoryItem. The event aggregator, item buffer and time provider are only
 * forwarded to the base class, and neither handler reads its cancellation token.
 */
using Calvelix.AntivirusService.Features.ProtectionHistory.Buffering;
using Calvelix.AntivirusService.Features.Quarantine.Events;
using Calvelix.AntivirusService.Features.RealtimeProtection.Events;
using Calvelix.AntivirusService.Features.RealtimeProtection.Mappers;
using Calvelix.AntivirusService.Features.Scanning.Mappers;
using TelleRen.Persistence.Contracts.ProtectionHistory.Models;
using Calvelix.AntivirusService.Contracts.Common.Models;
using Calvelix.AntivirusService.Contracts.Scanning.Models;
using Calvelix.Messaging;
using Calvelix.Utilities.Timing;

namespace Calvelix.AntivirusService.Features.ProtectionHistory.ProcessManagers;

public class RealtimeProtectionHistoryPersistenceManager : ProtectionHistoryPersistenceManagerBase, IHandle<RealtimeProtectionChanged>, IHandle<ThreatAdded>
{
    public RealtimeProtectionHistoryPersistenceManager(IEventAggregator eventAggregator, IProtectionHistoryItemBuffer protectionHistoryItemBuffer, ITimeProvider timeProvider)
        : base(eventAggregator, protectionHistoryItemBuffer, timeProvider)
    {
    }

    public async Task HandleAsync(RealtimeProtectionChanged message, CancellationToken cancellationToken)
    {
        // Status changes reported by the engine module (StatusChanged) are never recorded; every other
        // reason produces a history item.
        if (message.Reason is ProtectionStatusChangeReason.StatusChanged)
        {
            return;
        }

        // The status is converted to its persistence form by RealtimeProtectionModelMapper; the
        // item keeps only that status, not the change reason.
        var changeDetails = new RealtimeProtectionStatusChangedProtectionHistoryDetails
        {
            Status = RealtimeProtectionModelMapper.ToPersistence(message.Status)
        };

        await PersistHistoryItem(ProtectionHistoryItemType.RealtimeProtectionStatusChanged, changeDetails);
    }

    public async Task HandleAsync(ThreatAdded message, CancellationToken cancellationToken)
    {
        // ThreatAdded is raised for several scan types; a threat with any ScanType other than
        // RealtimeProtection produces no item here.
        if (message.ScanType is not ScanType.RealtimeProtection)
        {
            return;
        }

        // The message's Type is copied as-is, unlike the realtime status above, which goes through
        // a mapper.
        var threatDetails = new ThreatFoundProtectionHistoryDetails
        {
            ThreatId = message.Id,
            FileName = message.Name,
            ThreatPath = message.Path,
            ThreatType = message.Type
        };

        await PersistHistoryItem(ProtectionHistoryItemType.ThreatFound, threatDetails);
    }
}
