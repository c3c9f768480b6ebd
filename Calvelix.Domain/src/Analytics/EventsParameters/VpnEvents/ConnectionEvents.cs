/*
 * Provides labels for connection analytics. The snake_case literals repeat ConnectionChangeIntent
 * description texts, while the nameof labels equal their member names.
 */
namespace Calvelix.Domain.Analytics.EventsParameters.VpnEvents;

public static class ConnectionEvents
{
    public static class Labels
    {
        public const string QuickConnect = "quick_connect";
        public const string AutoConnect = "auto_connect";
        public const string RecentLocation = "recent_location";
        public const string MultiHop = "multi_hop";
        /// <summary>
        /// VpnAlreadyConnecting and DisconnectOnQuit use nameof, so they report PascalCase text,
        /// unlike the snake_case literals around them.
        /// </summary>
        public const string VpnAlreadyConnecting = nameof(VpnAlreadyConnecting);
        public const string DisconnectOnQuit = nameof(DisconnectOnQuit);
        public const string CustomLocation = "custom_location";
        public const string AppUpdate = "app-update";
        public const string AppClose = "app_close";
    }
}
