/*
 * Holds the analytics event names for realtime protection start failures and behavior threats
 * found.
 */
namespace Calvelix.AntivirusService.Features.RealtimeProtection.Analytics;

public class AnalyticsEvents
{
    public const string RealtimeProtectionStartFailed = "Av_RealtimeProtection_StartFailed";
    public const string BehaviorThreatFound = "Av_RealtimeProtection_BehaviorThreatFound";
}
