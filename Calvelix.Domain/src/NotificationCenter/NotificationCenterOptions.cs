/*
 * Mutable settings for fetching in-app notifications and expiring failed events. Values are set
 * externally, and the date format is null until assigned.
 */
namespace Calvelix.Domain.NotificationCenter;

public class NotificationCenterOptions
{
    public int CountOfInAppNotificationsToFetch { get; set; }
    public int InAppNotificationsFetchRetryCount { get; set; }
    public TimeSpan InAppNotificationsFetchSleepDuration { get; set; }

    public TimeSpan FailedEventExpiration { get; set; }

    public TimeSpan InAppNotificationsFetchDelay { get; set; }

    public string NotificationDateTimeFormat { get; set; }
}
