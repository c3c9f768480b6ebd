using Calvelix.AntivirusService.Contracts.WebcamProtection.Models;
using Calvelix.AntivirusService.Features.WebcamProtection.Protectors.Models;
using ContractEvents = Calvelix.AntivirusService.Contracts.WebcamProtection.Events;
using Calvelix.AntivirusService.Messaging;

namespace Calvelix.AntivirusService.Features.WebcamProtection.Events.Mappers;

/// <summary>
/// A protector result that is no failure (Started, Stopped) goes out as Unknown.
/// </summary>
public class WebcamProtectionStateChangeFailedMapper : EventMapper<WebcamProtectionStateChangeFailed, ContractEvents.WebcamProtectionStateChangeFailed>
{
    protected override ContractEvents.WebcamProtectionStateChangeFailed MapInternal(WebcamProtectionStateChangeFailed @event) =>
        new()
        {
            IsOnNow = @event.IsOnNow,
            Reason = @event.Reason switch
            {
                StatusUpdateResult.FailedExpiredSubscription => StateChangeFailReason.ExpiredSubscription,
                StatusUpdateResult.FailedToStart => StateChangeFailReason.FailedToStart,
                StatusUpdateResult.FailedToStop => StateChangeFailReason.FailedToStop,
                _ => StateChangeFailReason.Unknown
            }
        };
}
