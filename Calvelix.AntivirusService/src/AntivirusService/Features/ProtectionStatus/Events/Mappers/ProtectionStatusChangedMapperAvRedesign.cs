/*
 * Converts the internal protection status event into the contracts event of the same name by
 * copying its five fields one to one.
 */
using Calvelix.AntivirusService.Messaging;
using ProtectionStatusChanged_AV_Redesign = Calvelix.AntivirusService.Features.ProtectionStatus.Events.ProtectionStatusChangedAvRedesign;

namespace Calvelix.AntivirusService.Features.ProtectionStatus.Events.Mappers;

public class ProtectionStatusChangedMapperAvRedesign : EventMapper<ProtectionStatusChanged_AV_Redesign, Contracts.ProtectionStatus.Events.ProtectionStatusChangedAvRedesign>
{
    /// <summary>
    /// Each property is copied by name, so a field added to the internal event is not carried over
    /// unless a matching line is added here; ProtectionState is assigned without a cast, unlike in
    /// the notification manager.
    /// </summary>
    protected override Contracts.ProtectionStatus.Events.ProtectionStatusChangedAvRedesign MapInternal(ProtectionStatusChanged_AV_Redesign @event)
    {
        return new Contracts.ProtectionStatus.Events.ProtectionStatusChangedAvRedesign
        {
            ProtectionState = @event.ProtectionState,
            IsRealtimeProtectionOn = @event.IsRealtimeProtectionOn,
            IsScheduledQuickScanOn = @event.IsScheduledQuickScanOn,
            IsScheduledFullScanOn = @event.IsScheduledFullScanOn,
            IsWebProtectionOn = @event.IsWebProtectionOn
        };
    }
}
