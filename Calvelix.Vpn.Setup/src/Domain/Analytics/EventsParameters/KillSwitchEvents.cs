/*
 * Label string for a failed kill switch toggle in analytics.
 */
namespace Calvelix.Domain.Analytics.EventsParameters
{
    public static class KillSwitchEvents
    {
        public static class Labels
        {
            public const string KillSwitchToggleFailed = "KillSwitchToggleFailed";
        }
    }
}
