/*
 * Maps the internal device-protection-setting-updated event to its contract counterpart, copying
 * only IsProtected. The unqualified type name resolves to the service's own Events namespace, and
 * the ServiceContracts alias picks the same-named contract event, so both names can share this
 * file.
 */
using Calvelix.ServiceContracts.WebContentBlocker.Events;

namespace Calvelix.Service.Features.WebContentBlocker.Events.Mappers;

using ServiceContracts = Calvelix.ServiceContracts.WebContentBlocker.Events;

public class WebContentBlockerDeviceProtectionSettingUpdatedMapper :
    Messaging.VpnEventMapper<WebContentBlockerDeviceProtectionSettingUpdated, ServiceContracts.WebContentBlockerDeviceProtectionSettingUpdated>
{
    protected override ServiceContracts.WebContentBlockerDeviceProtectionSettingUpdated MapInternal(
        WebContentBlockerDeviceProtectionSettingUpdated @event)
    {
        return new ServiceContracts.WebContentBlockerDeviceProtectionSettingUpdated
        {
            IsProtected = @event.IsProtected
        };
    }
}
