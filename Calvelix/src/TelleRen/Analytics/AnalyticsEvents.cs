/*
 * Constant analytics event names for service connection failures on start and on restart, and for
 * disconnection.
 */
namespace TelleRen.Analytics;

public static class AnalyticsEvents
{
    public const string ServiceConnectionStartFailed = "Av_Common_ServiceConnectionStartFailed";

    public const string ServiceConnectionRestartFailed = "Av_Common_ServiceConnectionRestartFailed";

    public const string ServiceDisconnected = "Av_Common_ServiceDisconnected";
}
