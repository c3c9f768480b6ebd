/*
 * Converts the internal UpdateStarting event into a new contract UpdateStarting; no data is copied
 * across.
 */
using Calvelix.AntivirusService.Messaging;

namespace Calvelix.AntivirusService.Features.Update.Events.Mappers;

public class UpdateStartingMapper : EventMapper<UpdateStarting, Contracts.Update.Events.UpdateStarting>
{
    protected override Contracts.Update.Events.UpdateStarting MapInternal(UpdateStarting @event) => new();
} 
