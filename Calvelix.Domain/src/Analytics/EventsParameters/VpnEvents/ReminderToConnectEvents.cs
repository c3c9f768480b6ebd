/*
 * Defines string label constants for reminder-to-connect events, grouped in a nested static Labels
 * class.
 */
namespace Calvelix.Domain.Analytics.EventsParameters.VpnEvents;

public static class ReminderToConnectEvents
{
    public static class Labels
    {
        /// <summary>
        /// Each label uses nameof, so its value is the constant's own name, e.g.
        /// "VpnConnectionReminderConnect"; renaming a constant changes the emitted string.
        /// </summary>
        public const string VpnConnectionReminderConnect = nameof(VpnConnectionReminderConnect);
        public const string VpnConnectionReminderDisplayed = nameof(VpnConnectionReminderDisplayed);
        public const string VpnConnectionReminderSnoozed = nameof(VpnConnectionReminderSnoozed);
        public const string VpnConnectionReminderDoNotShowAgain = nameof(VpnConnectionReminderDoNotShowAgain);
        public const string VpnConnectionReminderClose = nameof(VpnConnectionReminderClose);
    }
}
