/*
 * Action and label strings for realtime-protection analytics; each value equals its constant's
 * name through nameof.
 */
namespace Calvelix.Domain.Analytics.EventsParameters.AntivirusEvents;

public static class RealtimeProtectionEvents
{
    public static class Actions
    {
        public const string RealtimeProtection = nameof(RealtimeProtection);
    }

    public static class Labels
    {
        public const string AntivirusInstallation = nameof(AntivirusInstallation);
        public const string RealtimeOff = nameof(RealtimeOff);
    }
}
