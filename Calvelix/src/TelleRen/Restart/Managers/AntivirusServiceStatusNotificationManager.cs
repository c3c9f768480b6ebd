/*
 * Turns antivirus service events into critical product notifications. A report that the service is
 * unavailable shows the stopped-working notification, and a failed restart shows the
 * could-not-restart notification. Reports that the service is available again show nothing here.
 * Both notification view models close themselves on that same event.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using TelleRen.Restart.Notifications;
using TelleRen.Restart.Messages;
using Calvelix.Common.Models;
using Calvelix.Common.Notifications.CustomNotifications.Models;
using Calvelix.Common.Notifications.Notifiers;
using Calvelix.Domain.Antivirus.Events;

namespace TelleRen.Restart.Managers
{
    public class AntivirusServiceStatusNotificationManager(
        IUserNotifier userNotifier
    ) : IHandle<AntivirusServiceAvailabilityChanged>, IHandle<AntivirusServiceRestartFailed>
    {
        public async Task HandleAsync(
            AntivirusServiceAvailabilityChanged message,
            CancellationToken cancellationToken
        )
        {
            // When the service comes back, no notification is shown; open notifications handle
            // their own closing.
            if (message.IsAvailable)
            {
                return;
            }

            await userNotifier
                .ShowProductNotification<AntivirusServiceStoppedWorkingNotificationViewModel>(
                    ProductType.Antivirus,
                    NotificationCategoryType.Critical
                );
        }

        public async Task HandleAsync(
            AntivirusServiceRestartFailed message,
            CancellationToken cancellationToken
        )
        {
            // This is reached when the restart command handler publishes its failure message.
            await userNotifier
                .ShowProductNotification<AntivirusServiceCouldNotRestartNotificationViewModel>(
                    ProductType.Antivirus,
                    NotificationCategoryType.Critical
                );
        }
    }
}
