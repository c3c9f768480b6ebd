/*
 * Forwards changes to the external device notification setting to analytics. Each
 * ExternalDeviceNotificationStatusChanged message becomes a settings-change event with action
 * ExternalMediaEvent and an on/off label from LabelExtensions.ToOnOff.
 */
using Caliburn.Micro;
using TelleRen.Common.Analytics;
using Calvelix.AntivirusService.Contracts.ExternalDevices.Events;
using Calvelix.Domain.Analytics;
using System.Threading;
using System.Threading.Tasks;

namespace TelleRen.Settings.Managers
{
    public class ExternalDeviceAnalyticsManager :
        IHandle<ExternalDeviceNotificationStatusChanged>
    {
        private readonly IAnalyticsController _analyticsController;

        public ExternalDeviceAnalyticsManager(IAnalyticsController analyticsController)
        {
            _analyticsController = analyticsController;
        }

        public async Task HandleAsync(ExternalDeviceNotificationStatusChanged message, CancellationToken cancellationToken)
        {
            var onOff = LabelExtensions.ToOnOff(message.IsOn);
            // The call is awaited, so a failure in TriggerSettingsChangeEvent surfaces from this
            // handler.
            await _analyticsController.TriggerSettingsChangeEvent(new EventData { Action = "ExternalMediaEvent", Label = onOff });
        }
    }
}
