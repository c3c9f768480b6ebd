/*
 * Holds the event names logged by the antivirus analytics handlers. Each value carries an Av
 * prefix, so changing a value changes what gets logged.
 */
namespace TelleRen.Analytics.AppCenter;

public static class AnalyticsEvents
{
    public const string SetupStepFailed = "AvSetupStepFailed";
    public const string SetupFailed = "AvSetupFailed";
    public const string ServiceConnectionStartFailed = "AvServiceConnectionStartFailed";
    public const string ServiceConnectionRestartFailed = "AvServiceConnectionRestartFailed";
    public const string ServiceDisconnected = "AvServiceDisconnected";
}
