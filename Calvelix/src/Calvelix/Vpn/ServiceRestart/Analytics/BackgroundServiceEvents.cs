namespace Calvelix.Vpn.ServiceRestart.Analytics;

/// <summary>
///     Analytical event catalog used within background service scope.
/// </summary>
public static class BackgroundServiceEvents
{
    /// <summary>
    ///     Event raised when the background service is not running.
    /// </summary>
    public const string BackgroundServiceNotRunning = "Vpn_Common_BackgroundServiceNotRunning";
}
