/*
 * Converts the internal settings-applied event into its contract form. Both the current Settings
 * and PreviousSettings go through WebContentBlockerSettingsMapper.MapToServiceContract. Any change
 * to that shared mapper therefore changes both values in the outgoing event together.
 */
using Calvelix.Service.Features.WebContentBlocker.Mappers;
using Calvelix.ServiceContracts.WebContentBlocker.Events;

namespace Calvelix.Service.Features.WebContentBlocker.Events.Mappers;

using ServiceContracts = Calvelix.ServiceContracts.WebContentBlocker.Events;

public class WebContentBlockerSettingsAppliedMapper :
    Messaging.VpnEventMapper<WebContentBlockerSettingsApplied, ServiceContracts.WebContentBlockerSettingsApplied>
{
    protected override ServiceContracts.WebContentBlockerSettingsApplied MapInternal(
        WebContentBlockerSettingsApplied @event)
    {
        return new ServiceContracts.WebContentBlockerSettingsApplied
        {
            Settings = WebContentBlockerSettingsMapper.MapToServiceContract(@event.Settings),
            PreviousSettings = WebContentBlockerSettingsMapper.MapToServiceContract(@event.PreviousSettings)
        };
    }
}
