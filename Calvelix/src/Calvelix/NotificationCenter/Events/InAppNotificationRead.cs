/*
 * Event carrying the id of a notification the user has read.
 */
namespace Calvelix.NotificationCenter.Events;

public class InAppNotificationRead
{
    public InAppNotificationRead(string messageId)
    {
        MessageId = messageId;
    }

    public string MessageId { get; }
}
