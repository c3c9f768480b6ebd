/*
 * Declares an async show decision plus async calls that mark a notification as shown or skipped.
 */
namespace Calvelix.Dialogs;

public interface IScheduledScanNotificationManager
{
    Task<bool> ShouldShowNotification(bool anyThreatsFound, bool wasScheduled);

    Task MarkNotificationAsSkipped();

    Task MarkNotificationAsShown();
}
