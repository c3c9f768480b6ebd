/*
 * Message with no data; receiving it is the whole signal.
 */
namespace Calvelix.Notifications.HomeNotifications.Messages;

public sealed class ShowUpdateModalMessage
{
}
