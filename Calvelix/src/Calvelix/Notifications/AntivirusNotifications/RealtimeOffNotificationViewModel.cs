/*
 * Notification for real-time protection being switched off. Each RealtimeProtectionChanged message
 * with status Off shows a custom balloon, and activation records a screen view. TurnOn closes the
 * notification and then asks the client to start scanning again.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.AntivirusService.Contracts.RealtimeProtection.Events;
using Calvelix.AntivirusService.Contracts.RealtimeProtection.Models;
using Calvelix.Domain.Analytics;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Notifications.DesktopNotifications;
using Calvelix.Utilities;

namespace Calvelix.Notifications.AntivirusNotifications;

public class RealtimeOffNotificationViewModel : NotificationManager, IHandle<RealtimeProtectionChanged>
{
    private readonly IRealtimeProtectionClient _realtimeProtectionClient;

    public RealtimeOffNotificationViewModel(ITaskbarIcon taskbarIcon, IEventAggregator eventAggregator, IAnalyticsController analyticsController, IRealtimeProtectionClient realtimeProtectionClient)
        : base(taskbarIcon, eventAggregator, analyticsController)
    {
        _realtimeProtectionClient = realtimeProtectionClient;
    }

    public async Task HandleAsync(RealtimeProtectionChanged message, CancellationToken cancellationToken)
    {
        // Any status other than Off is ignored here.
        if (message.Status != RealtimeProtectionStatus.Off)
            return;

        await ShowCustomBalloon();
    }

    public async Task TurnOn()
    {
        // The notification closes first, so it is gone even if restarting the scan fails.
        await TryCloseAsync();
        await _realtimeProtectionClient.StartScanning();
    }

    internal override async Task ActivateAsync()
    {
        await base.ActivateAsync();

        AnalyticsController.TriggerScreenViewEvent("Notification", "RealtimeOff").Forget();
    }
}
