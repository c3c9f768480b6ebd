/*
 * Reports each change of the external-device notification setting to analytics. Caliburn.Micro
 * delivers the status-changed message, and the handler sends a settings-change event whose label
 * carries the new on/off state.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using TelleRen.Common.Analytics;
using Calvelix.AntivirusService.Contracts.ExternalDevices.Events;
using Calvelix.Domain.Analytics;

namespace TelleRen.ExternalDevices.Managers;

public class ExternalDeviceAnalyticsManager : IHandle<ExternalDeviceNotificationStatusChanged>
{
    private readonly IAnalyticsController _analyticsController;

    public ExternalDeviceAnalyticsManager(IAnalyticsController analyticsController)
    {
        _analyticsController = analyticsController;
    }

    public async Task HandleAsync(ExternalDeviceNotificationStatusChanged message, CancellationToken cancellationToken)
    {
        // The flag becomes the event label, so turning the setting on and off produces two events
        // that differ only in label.
        var onOff = message.IsOn.ToOnOff();
        await _analyticsController.TriggerSettingsChangeEvent(
            new EventData { Action = "ExternalMediaEvent", Label = onOff});
    }
}
