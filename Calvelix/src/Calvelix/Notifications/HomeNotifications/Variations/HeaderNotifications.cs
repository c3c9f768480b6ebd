/*
 * Static lookup from each header NotificationType to its severity, either Warning or Information.
 * Subscription, restriction, update, kill-switch and connectivity types are warnings;
 * auto-connect, rotating IP and multi-hop location types are informational.
 */
using Calvelix.Notifications.HomeNotifications.Types;

namespace Calvelix.Notifications.HomeNotifications.Variations;

public static class HeaderNotifications
{
    /// <summary>
    /// Every type published by the notifiers above has an entry; the Dictionary indexer throws
    /// KeyNotFoundException for a type that is not listed.
    /// </summary>
    public static readonly Dictionary<NotificationType, NotificationSeverity> Variations = new()
    {
        { NotificationType.ServerIncident, NotificationSeverity.Warning },
        { NotificationType.SubscriptionExpired, NotificationSeverity.Warning },
        { NotificationType.TrialExpired, NotificationSeverity.Warning },
        { NotificationType.KillSwitchDrop, NotificationSeverity.Warning },
        { NotificationType.KillSwitchOn, NotificationSeverity.Warning },
        { NotificationType.Offline, NotificationSeverity.Warning },
        { NotificationType.NoNet, NotificationSeverity.Warning },
        { NotificationType.AutoConnectDisconnected, NotificationSeverity.Information },
        { NotificationType.AutoConnectConnected, NotificationSeverity.Information },
        { NotificationType.RestrictionModeOn, NotificationSeverity.Warning },
        { NotificationType.UpdateNeeded, NotificationSeverity.Warning },
        { NotificationType.RotatingIpNotAvailable, NotificationSeverity.Information },
        { NotificationType.RotatingIpBackOn, NotificationSeverity.Information },
        { NotificationType.MultiHopConnectionIsRecovered, NotificationSeverity.Information },
        { NotificationType.ExitLocationIsDown, NotificationSeverity.Information },
        { NotificationType.ChosenLocationIsUnavailable, NotificationSeverity.Information },
        { NotificationType.WebContentBlockerStoppedWorking, NotificationSeverity.Warning },
    };
}
