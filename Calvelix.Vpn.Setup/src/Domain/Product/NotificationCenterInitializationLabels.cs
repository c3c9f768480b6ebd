/*
 * Holds three camelCase literal labels, whose values are written by hand rather than produced by
 * nameof.
 */
namespace Calvelix.Domain.Product
{
    public static class NotificationCenterInitializationLabels
    {
        public const string WindowsLoggedIn = "windowsLoggedIn";
        public const string StartedApp = "startedApp";
        public const string HasConnected = "hasConnected";
    }
}
