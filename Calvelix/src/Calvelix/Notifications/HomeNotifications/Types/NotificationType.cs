namespace Calvelix.Notifications.HomeNotifications.Types
{
    /// <summary>
    ///     Notification type.
    /// </summary>
    public enum NotificationType
    {
        /// <summary>
        ///     Server maintenance in progress at chosen location.
        /// </summary>
        ServerIncident,

        /// <summary>
        ///     Subscription has expired.
        /// </summary>
        SubscriptionExpired,

        /// <summary>
        ///     Trial has expired.
        /// </summary>
        TrialExpired,

        /// <summary>
        ///     Kill switch drop event.
        /// </summary>
        KillSwitchDrop,

        /// <summary>
        ///     Kill switch on event.
        /// </summary>
        KillSwitchOn,

        /// <summary>
        ///     Device is offline event.
        /// </summary>
        Offline,

        /// <summary>
        ///     No internet connection event.
        /// </summary>
        NoNet,

        /// <summary>
        ///     Automatic connection is disconnected event.
        /// </summary>
        AutoConnectDisconnected,

        /// <summary>
        ///     Automatic connection is connected event.
        /// </summary>
        AutoConnectConnected,

        /// <summary>
        ///     Restriction mode is on event.
        /// </summary>
        RestrictionModeOn,

        /// <summary>
        ///     The app needs an update to launch.
        /// </summary>
        UpdateNeeded,

        /// <summary>
        ///     Rotating IP is not available at the selected location.
        /// </summary>
        RotatingIpNotAvailable,

        /// <summary>
        ///     Rotating IP is back on at the selected location.
        /// </summary>
        RotatingIpBackOn,

        /// <summary>
        ///     Exit location is down.
        /// </summary>
        ExitLocationIsDown,

        /// <summary>
        ///     Chosen location is unavailable.
        /// </summary>
        ChosenLocationIsUnavailable,

        /// <summary>
        ///     MultiHop connection is recovered.
        /// </summary>
        MultiHopConnectionIsRecovered,

        /// <summary>
        ///     Web content blocker stopped working.
        /// </summary>
        WebContentBlockerStoppedWorking,
    WebContentBlockerAvailable
}
}
