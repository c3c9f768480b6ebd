/*
 * Analytics event name constants for engine connection failures and for reaching an engine size
 * threshold.
 */
namespace Calvelix.AntivirusService.Features.EngineConnection.Analytics;

public static class AnalyticsEvents
{
    public const string EngineConnectionFailed = "Av_Engine_ConnectionFailed";
    public const string EngineSizeThresholdReached = "Av_Engine_SizeThresholdReached";
}
