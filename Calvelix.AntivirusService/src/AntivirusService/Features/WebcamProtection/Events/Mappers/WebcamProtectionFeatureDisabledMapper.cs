using ContractEvents = Calvelix.AntivirusService.Contracts.WebcamProtection.Events;
using Calvelix.AntivirusService.Messaging;

namespace Calvelix.AntivirusService.Features.WebcamProtection.Events.Mappers;

public class WebcamProtectionFeatureDisabledMapper : EventMapper<WebcamProtectionFeatureDisabled, ContractEvents.WebcamProtectionFeatureDisabled>
{
    /// <summary>
    /// No payload; the client learns only that the feature was switched off.
    /// </summary>
    protected override ContractEvents.WebcamProtectionFeatureDisabled MapInternal(WebcamProtectionFeatureDisabled @event) => new();
}
