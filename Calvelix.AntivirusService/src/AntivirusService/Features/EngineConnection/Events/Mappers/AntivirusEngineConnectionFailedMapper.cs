using Calvelix.AntivirusService.Messaging;

namespace Calvelix.AntivirusService.Features.EngineConnection.Events.Mappers;

public class AntivirusEngineConnectionFailedMapper : EventMapper<AntivirusEngineConnectionFailed, Contracts.Shared.Events.AntivirusEngineConnectionFailed>
{
    /// <summary>
    /// The shared event carries no data, so nothing is copied from the source.
    /// </summary>
    protected override Contracts.Shared.Events.AntivirusEngineConnectionFailed MapInternal(AntivirusEngineConnectionFailed @event) => new();
}
