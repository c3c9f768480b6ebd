using Calvelix.Domain.Analytics;
using Calvelix.Utilities;

namespace TelleRen.NetProtection.Analytics;

/// <summary>
/// Reports web protection status changes, pauses and blocked or excluded sites as app status
/// events; a pause carries its length in minutes.
/// </summary>
public class NetProtectionAnalytics : INetProtectionAnalytics
{
    private readonly IAnalyticsController _analyticsController;

    public NetProtectionAnalytics(IAnalyticsController analyticsController)
    {
        _analyticsController = analyticsController;
    }

    /// <summary>
    /// Forget is called instead of awaiting, so these methods return at once and the caller never
    /// waits on the send.
    /// </summary>
    public void StatusChangeToOn() => _analyticsController.TriggerAppStatusEvent("NetProtectionOn").Forget();

    public void StatusChangeToOff() => _analyticsController.TriggerAppStatusEvent("NetProtectionOff").Forget();

    /// <summary>
    /// The cast truncates: a pause of 90.5 minutes is sent as 90, and a pause under one minute as
    /// 0.
    /// </summary>
    public void Paused(TimeSpan pauseTime) =>
        _analyticsController.TriggerAppStatusEvent("NetProtectionPaused", eventValue: (int)pauseTime.TotalMinutes).Forget();

    public void PauseCancelled() => _analyticsController.TriggerAppStatusEvent("NetProtectionPauseCancelled").Forget();

    public void ResumedAfterPause() => _analyticsController.TriggerAppStatusEvent("NetProtectionResumedAfterPause").Forget();

    public void WebsiteBlocked() => _analyticsController.TriggerAppStatusEvent("NetProtectionWebsiteBlocked").Forget();

    public void WebsiteExcluded() => _analyticsController.TriggerAppStatusEvent("NetProtectionWebsiteExcluded").Forget();
}
