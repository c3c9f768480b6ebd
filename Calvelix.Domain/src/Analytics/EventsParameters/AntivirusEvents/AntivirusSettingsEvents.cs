/*
 * Groups the analytics strings for antivirus notification settings: one action name and four
 * labels recording notifications being switched off or on for the reminders that a full scan is
 * starting soon and that a pause is ending soon.
 */
namespace Calvelix.Domain.Analytics.EventsParameters.AntivirusEvents;

public class AntivirusSettingsEvents
{
    public static class Actions
    {
        public const string Antivirus = "Antivirus";
    }

    public static class Labels
    {
        public const string NotificationsOffScanStartingSoon = "notifications_off_full_scan_starting_soon";
        public const string NotificationsOnScanStartingSoon = "notifications_on_full_scan_starting_soon";
        public const string NotificationsOffPauseEndingSoon = "notifications_off_pause_ending_soon";
        public const string NotificationsOnPauseEndingSoon = "notifications_on_pause_ending_soon";
    }
}
