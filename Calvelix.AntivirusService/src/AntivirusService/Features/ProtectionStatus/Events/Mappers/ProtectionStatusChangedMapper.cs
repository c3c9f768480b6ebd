/*
 * Converts the internal ProtectionStatusChanged event into the contract message of the same name.
 * It copies eight status fields one to one: the protection state, each protection's on/off flag,
 * the realtime status, whether a scan is needed and when the last scan ended.
 */
using Calvelix.AntivirusService.Messaging;

using EventMessage = Calvelix.AntivirusService.Contracts.ProtectionStatus.Events.ProtectionStatusChanged;

namespace Calvelix.AntivirusService.Features.ProtectionStatus.Events.Mappers;

public class ProtectionStatusChangedMapper : EventMapper<ProtectionStatusChanged, EventMessage>
{
    protected override EventMessage MapInternal(ProtectionStatusChanged @event)
    {
        return new EventMessage
        {
            ProtectionState = @event.ProtectionState,
            IsRealtimeProtectionOn = @event.IsRealtimeProtectionOn,
            IsScheduledQuickScanOn = @event.IsScheduledQuickScanOn,
            IsScheduledFullScanOn = @event.IsScheduledFullScanOn,
            IsWebProtectionOn = @event.IsWebProtectionOn,
            RealtimeProtectionStatus = @event.RealtimeProtectionStatus,
            IsScanNeeded = @event.IsScanNeeded,
            LastCompletedScanEndTime = @event.LastCompletedScanEndTime,
        };
    }
}
