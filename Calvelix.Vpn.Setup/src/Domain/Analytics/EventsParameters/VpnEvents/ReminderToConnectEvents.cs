/*
 * Defines label strings for a VPN connection reminder, one per reminder outcome. nameof makes each
 * value its identifier.
 */
namespace Calvelix.Domain.Analytics.EventsParameters.VpnEvents
{
    public static class ReminderToConnectEvents
    {
        public static class Labels
        {
            /// <summary>
            /// All five share the VpnConnectionReminder prefix, so a stored value such as
            /// "VpnConnectionReminderSnoozed" is readable without the class name.
            /// </summary>
            public const string VpnConnectionReminderConnect = nameof(VpnConnectionReminderConnect);
            public const string VpnConnectionReminderDisplayed = nameof(VpnConnectionReminderDisplayed);
            public const string VpnConnectionReminderSnoozed = nameof(VpnConnectionReminderSnoozed);
            public const string VpnConnectionReminderDoNotShowAgain = nameof(VpnConnectionReminderDoNotShowAgain);
            public const string VpnConnectionReminderClose = nameof(VpnConnectionReminderClose);
        }
    }
}
