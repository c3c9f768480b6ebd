using Calvelix.Domain;
using Calvelix.Domain.NotificationCenter.Models;

namespace Calvelix.NotificationCenter.Observers;

/// <summary>
/// Observer that provides in app notifications.
/// </summary>
public interface IInAppNotificationsObserver : IInitialization
 {        
    /// <summary>
    /// Gets list of filtered in app notifications.
    /// </summary>
    /// <returns>Filtered in app notification list</returns>
     List<InAppNotification> GetFilteredNotifications();
 }
