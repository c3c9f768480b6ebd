/*
 * Immutable record of one in-app notification event: its id, type, optional message id, raw Unix
 * creation timestamp and clicked URL.
 */
namespace Calvelix.Domain.NotificationCenter.EventMetadata;

public class InAppEventMetadata
{
    public InAppEventMetadata(Guid id, InAppEventType eventType, string? messageId, long creationDateUnixTimestamp, string clickedUrl)
    {
        Id = id;
        EventType = eventType;
        MessageId = messageId;
        // Stored as the raw long timestamp and never converted to a date here.
        CreationDate = creationDateUnixTimestamp;
        ClickedUrl = clickedUrl;
    }

    public Guid Id { get; }
    public InAppEventType EventType { get; }
    public string? MessageId { get; }
    public long CreationDate { get; }
    public string ClickedUrl { get; }
}
