namespace Calvelix.Notifications.HomeNotifications.ViewModels
{
    /// <summary>
    /// Kinds of home notification: server incidents, expired subscriptions or trials, kill switch
    /// states, connectivity loss, auto-connect drops, restriction mode and updates.
    /// </summary>
    public enum NotificationType
    {
        ServerIncident,
        SubscriptionExpired,
        TrialExpired,
        KillSwitchDrop,
        KillSwitchOn,
        Offline,
        NoNet,
        AutoConnectDisconnected,
        RestrictionModeOn,
        UpdateNeeded
    }
}
