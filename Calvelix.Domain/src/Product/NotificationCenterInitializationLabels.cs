/*
 * Holds three camelCase string labels as consts, which are inlined into each referencing assembly.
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
