using ContractEvents = Calvelix.AntivirusService.Contracts.WebcamProtection.Events;
using Calvelix.AntivirusService.Messaging;

namespace Calvelix.AntivirusService.Features.WebcamProtection.Events.Mappers;

/// <summary>
/// The command line stays in the service; the app's prompt shows the name and path.
/// </summary>
public class WebcamAccessRequestedMapper : EventMapper<WebcamAccessRequested, ContractEvents.WebcamAccessRequested>
{
    protected override ContractEvents.WebcamAccessRequested MapInternal(WebcamAccessRequested @event) =>
        new()
        {
            AppName = @event.AppName,
            AppPath = @event.AppPath,
            IsAppUnknown = @event.IsAppUnknown
        };
}
