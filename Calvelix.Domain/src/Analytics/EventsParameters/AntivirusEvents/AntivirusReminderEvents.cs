/*
 * Action and label strings for antivirus reminder analytics, each equal to its constant's name
 * through nameof, so renaming a constant changes the value recorded.
 */
namespace Calvelix.Domain.Analytics.EventsParameters.AntivirusEvents;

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
        public const string AntivirusReminderUpdateFailed = nameof(AntivirusReminderUpdateFailed);
    }
}
