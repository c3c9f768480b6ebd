/*
 * Holds three label strings and no actions group. nameof makes each value equal to its identifier,
 * for example "RealtimeOff".
 */
namespace Calvelix.Domain.Analytics.EventsParameters.AntivirusEvents
{
    public static class RealtimeProtectionEvents
    {
        public static class Labels
        {
            public const string AntivirusInstallation = nameof(AntivirusInstallation);
            public const string RealtimeBackOn = nameof(RealtimeBackOn);
            public const string RealtimeOff = nameof(RealtimeOff);
        }
    }
}
