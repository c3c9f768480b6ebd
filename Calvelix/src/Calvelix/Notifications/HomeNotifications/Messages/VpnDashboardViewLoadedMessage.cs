/*
 * An empty record carrying no data, so any two instances compare equal.
 */
#nullable enable



namespace Calvelix.Notifications.HomeNotifications.Messages;

public record VpnDashboardViewLoadedMessage()
{
}
