using Calvelix.API.NotificationCenter.Models;

namespace Calvelix.API.NotificationCenter.Clients;

public interface INotificationCenterClient
{
    /// <summary>
    /// The API key is passed on every call rather than held by the client. The list is nullable, so
    /// null and empty are distinct answers.
    /// </summary>
    Task<List<InAppNotification>?> GetInAppNotifications(string apiKey, string userId,
        int numberOfNotificationsToFetch, CancellationToken cancellationToken = default);

    /// <summary>
    /// Event posts answer with a bool rather than a Result like the other clients here.
    /// </summary>
    Task<bool> PostInAppDeliveryEvent(string apiKey, InAppNotificationEventMetadata metadata,
        CancellationToken cancellationToken = default);

    Task<bool> PostInAppOpenEvent(string apiKey, InAppNotificationEventMetadata metadata,
        CancellationToken cancellationToken = default);

    Task<bool> PostInAppCloseEvent(string apiKey, InAppNotificationEventMetadata metadata,
        CancellationToken cancellationToken = default);

    Task<bool> PostInAppClickEvent(string apiKey, InAppNotificationEventMetadata metadata,
        CancellationToken cancellationToken = default);

    Task<bool> PostLogInEvent(string apiKey, LogInEventMetadata metaData, CancellationToken cancellationToken = default);

    Task<bool> PostUserUpdateEvent(string apiKey, UserUpdateEventMetadata metaData,
        CancellationToken cancellationToken = default);
}
