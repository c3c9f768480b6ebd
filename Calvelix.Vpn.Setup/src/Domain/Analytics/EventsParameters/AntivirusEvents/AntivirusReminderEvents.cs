/*
 * Groups string constants for one antivirus reminder action and its labels. Each value comes from
 * nameof, so each string equals its constant's identifier.
 */
namespace Calvelix.Domain.Analytics.EventsParameters.AntivirusEvents
{
    public static class AntivirusReminderEvents
    {
        public static class Actions
        {
            public const string AntivirusSetAReminder = nameof(AntivirusSetAReminder);
        }

        public static class Labels
        {
            public const string Save = nameof(Save);
            public const string Delete = nameof(Delete);
            public const string Close = nameof(Close);
        }
    }
}
