/*
 * Channel names; AppUpdateManager prefixes changelog URLs only for Stable and Legacy, not Default.
 */
namespace Calvelix.Domain.Updates
{
    public static class UpdaterChannels
    {
        public static string Default = "production";
        public static string Stable = "stable";
        public static string Legacy = "legacy";
    }
}
