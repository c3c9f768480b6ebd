/*
 * Records webcam protection activity in protection history. Every blocked webcam access is
 * recorded, while a protection state change is recorded only when its reason is UserIntent. Each
 * event becomes a persistence details object, which is passed with its item type to the inherited
 * PersistHistoryItem.
 */
using Calvelix.AntivirusService.Features.ProtectionHistory.Buffering;
using Calvelix.AntivirusService.Contracts.Common.Models;
using Calvelix.AntivirusService.Features.WebcamProtection.Events;
using Calvelix.Messaging;
using Calvelix.Utilities.Timing;

namespace Calvelix.AntivirusService.Features.ProtectionHistory.ProcessManagers;

public class WebcamProtectionHistoryPersistenceManager : ProtectionHistoryPersistenceManagerBase, IHandle<WebcamProtectionStateChanged>, IHandle<WebcamAccessBlocked>
{
    public WebcamProtectionHistoryPersistenceManager(IEventAggregator eventAggregator, IProtectionHistoryItemBuffer protectionHistoryItemBuffer, ITimeProvider timeProvider)
        : base(eventAggregator, protectionHistoryItemBuffer, timeProvider)
    {
    }

    /// <summary>
    /// Blocked accesses are recorded unconditionally. This includes accesses by unknown apps, whose
    /// IsAppUnknown flag is carried into the details.
    /// </summary>
    public async Task HandleAsync(WebcamAccessBlocked message, CancellationToken cancellationToken)
    {
        var accessBlockedDetails = new TelleRen.Persistence.Contracts.ProtectionHistory.Models.WebcamAccessBlockedProtectionHistoryDetails
        {
            AppName = message.AppName,
            AppPath = message.AppPath,
            IsAppUnknown = message.IsAppUnknown
        };

        await PersistHistoryItem(TelleRen.Persistence.Contracts.ProtectionHistory.Models.ProtectionHistoryItemType.WebcamAccessBlocked, accessBlockedDetails);
    }

    public async Task HandleAsync(WebcamProtectionStateChanged message, CancellationToken cancellationToken)
    {
        // Only changes whose reason is UserIntent are recorded; a change with any other reason
        // produces no item.
        if (message.StatusChangeReason is not ProtectionStatusChangeReason.UserIntent)
        {
            return;
        }

        // The details store only the resulting on/off state, not the reason for the change.
        var stateChangedDetails = new TelleRen.Persistence.Contracts.ProtectionHistory.Models.WebcamProtectionStatusChangedProtectionHistoryDetails
        {
            IsOn = message.IsOn
        };

        await PersistHistoryItem(TelleRen.Persistence.Contracts.ProtectionHistory.Models.ProtectionHistoryItemType.WebcamProtectionStatusChanged, stateChangedDetails);
    }
}
