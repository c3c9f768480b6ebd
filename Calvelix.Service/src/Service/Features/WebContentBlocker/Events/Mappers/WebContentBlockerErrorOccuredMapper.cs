/*
 * Converts the internal error-occurred event into its contract form. ErrorMessage is copied
 * directly. The settings are rebuilt field by field into a new contract WebContentBlockerSettings
 * object instead of going through WebContentBlockerSettingsMapper.
 */
using Calvelix.Service.Features.WebContentBlocker.Mappers;
using Calvelix.ServiceContracts.WebContentBlocker.Events;

namespace Calvelix.Service.Features.WebContentBlocker.Events.Mappers;

using ServiceContracts = Calvelix.ServiceContracts.WebContentBlocker.Events;

public class WebContentBlockerErrorOccuredMapper :
    Messaging.VpnEventMapper<WebContentBlockerErrorOccured, ServiceContracts.WebContentBlockerErrorOccured>
{
    protected override ServiceContracts.WebContentBlockerErrorOccured MapInternal(
        WebContentBlockerErrorOccured @event)
    {
        // DeviceName, IsEnabled, IsProtected and the blocked category ids are the only settings
        // fields carried over. Any other setting on the internal object is dropped.
        return new ServiceContracts.WebContentBlockerErrorOccured
        {
            ErrorMessage = @event.ErrorMessage,
            Settings = new Calvelix.ServiceContracts.WebContentBlocker.Models.WebContentBlockerSettings
            {
                DeviceName = @event.Settings.DeviceName,
                IsEnabled = @event.Settings.IsEnabled,
                IsProtected = @event.Settings.IsProtected,
                BlockedWebCategoryIds = @event.Settings?.BlockedWebCategoryIds
            }
        };
    }
}
