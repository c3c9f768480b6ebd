/*
 * Records net protection analytics for on and off changes, pauses with their duration, and blocked
 * or excluded websites.
 */
namespace TelleRen.NetProtection.Analytics;

public interface INetProtectionAnalytics
{
    void StatusChangeToOn();
    void StatusChangeToOff();
    void Paused(TimeSpan pauseTime);
    void PauseCancelled();
    void ResumedAfterPause();
    void WebsiteBlocked();
    void WebsiteExcluded();
}
