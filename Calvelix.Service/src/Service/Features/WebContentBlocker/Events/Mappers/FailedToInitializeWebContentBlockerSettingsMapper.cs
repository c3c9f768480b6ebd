/*
 * Maps the internal settings-initialization failure event to its contract counterpart. The source
 * is not read; an empty contract instance is created. The alias selects the contract type, and the
 * bare name selects the internal one.
 */
using Calvelix.ServiceContracts.WebContentBlocker.Events;

namespace Calvelix.Service.Features.WebContentBlocker.Events.Mappers;

using ServiceContracts = Calvelix.ServiceContracts.WebContentBlocker.Events;

public class FailedToInitializeWebContentBlockerSettingsMapper : Messaging.VpnEventMapper<FailedToInitializeWebContentBlockerSettings, ServiceContracts.FailedToInitializeWebContentBlockerSettings>
{
    protected override ServiceContracts.FailedToInitializeWebContentBlockerSettings MapInternal(FailedToInitializeWebContentBlockerSettings @event) => new();
}
