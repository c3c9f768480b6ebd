/*
 * Holds one in-app notification's text, HTML body, dates and feature filters. Every value is fixed
 * at construction except IsRead.
 */
namespace Calvelix.Domain.NotificationCenter.Models;

public class InAppNotification
{
    public InAppNotification(
        string messageId,
        string title,
        string subtitle,
        DateTime creationDate,
        DateTime expirationDate,
        string htmlContent,
        NotificationCenterFeatureFilters featureFilters,
        bool isRead)
    {
        MessageId = messageId;
        Title = title;
        Subtitle = subtitle;
        CreationDate = creationDate;
        ExpirationDate = expirationDate;
        HtmlContent = htmlContent;
        FeatureFilters = featureFilters;
        IsRead = isRead;
    }

    public string MessageId { get; }
    public string Title { get; }
    public string Subtitle { get; }
    public DateTime CreationDate { get; }
    public DateTime ExpirationDate { get; }
    public string HtmlContent { get; }
    public NotificationCenterFeatureFilters FeatureFilters { get; }

    /// <summary>
    /// The private setter means read state changes only through MarkAsRead, and nothing sets it
    /// back to false.
    /// </summary>
    public bool IsRead { get; private set; }

    /// <summary>
    /// Calling this again on an already read notification has no further effect.
    /// </summary>
    public void MarkAsRead()
    {
        IsRead = true;
    }
}
