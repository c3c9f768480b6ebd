using ContractEvents = Calvelix.AntivirusService.Contracts.WebcamProtection.Events;
using Calvelix.AntivirusService.Messaging;

namespace Calvelix.AntivirusService.Features.WebcamProtection.Events.Mappers;

public class WebcamProtectionFeatureEnabledMapper : EventMapper<WebcamProtectionFeatureEnabled, ContractEvents.WebcamProtectionFeatureEnabled>
{
    /// <summary>
    /// No payload; the client learns only that the feature was switched on.
    /// </summary>
    protected override ContractEvents.WebcamProtectionFeatureEnabled MapInternal(WebcamProtectionFeatureEnabled @event) => new();
}
