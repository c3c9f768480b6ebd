namespace Calvelix.Vpn.VpnSessionStatistics.Trackers
{
    /// <summary>
    ///     Tracks session analytics.
    /// </summary>
    public interface ISessionAnalyticsTracker
    {
        /// <summary>
        ///     Needed for synchronization of different available states between UI and service.
        /// </summary>
        string SessionId { get; }
    }
}
