/*
 * Keeps an in-memory list of in-app notifications, sorted newest first, and serves the subset
 * whose feature filters match the current settings. Initialize fills the list from the service's
 * cached notifications, and an InAppNotificationsChanged event replaces it wholesale. Until one of
 * these runs, the list is null and every query returns empty. Reading a notification marks the
 * matching cached entries and then saves the read state through the service.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain;
using Calvelix.Domain.NotificationCenter;
using Calvelix.Domain.NotificationCenter.Models;
using Calvelix.NotificationCenter.Events;
using Calvelix.NotificationCenter.Filtering;
using Calvelix.Utilities;

namespace Calvelix.NotificationCenter.Observers;

public class InAppNotificationsObserver : 
    IInAppNotificationsObserver,
    IInitialization,
    IHandle<InAppNotificationsChanged>,
    IHandle<InAppNotificationRead>
{
    private readonly INotificationCenterService _service;
    private readonly INotificationCenterFeatureFilter _featureFilter;
    /// <summary>
    /// Null before Initialize or the first change event. Otherwise it is kept sorted by
    /// CreationDate, descending.
    /// </summary>
    private List<InAppNotification>? _inAppNotifications;

    public InAppNotificationsObserver(INotificationCenterService service, INotificationCenterFeatureFilter featureFilter)
    {
        _service = service;
        _featureFilter = featureFilter;
    }

    public async Task HandleAsync(InAppNotificationRead message, CancellationToken cancellationToken)
    {
        // With an empty or missing cache, the read state is not saved to the service either.
        if (!AreAnyNotifications()) return;
        // Marks every cached entry with that id, so duplicates all become read.
        _inAppNotifications!.Where(notification => notification.MessageId == message.MessageId)
            .ForEach(notification => notification.MarkAsRead());
        await _service.SaveNotificationAsRead(message.MessageId);
    }

    public Task HandleAsync(InAppNotificationsChanged message, CancellationToken cancellationToken)
    {
        UpdateCache(message.Notifications);
        return Task.CompletedTask;
    }

    public async Task Initialize()
    {
        UpdateCache(await _service.GetCachedNotifications());
    }
    
    public List<InAppNotification> GetFilteredNotifications()
    {
        if (!AreAnyNotifications()) return new List<InAppNotification>();
        // Filtering runs on each call, so the result reflects feature state at call time and keeps
        // the stored newest-first order.
        return _inAppNotifications!.Where(notification => _featureFilter.GoesThroughAllFilters(notification.FeatureFilters))
            .ToList();
    }
    
    private static List<InAppNotification> OrderByCreationDate(IEnumerable<InAppNotification> notifications)
    {
        return notifications.OrderByDescending(notification => notification.CreationDate).ToList();
    }
    
    private void UpdateCache(IEnumerable<InAppNotification> notifications)
    {
        _inAppNotifications = OrderByCreationDate(notifications);
    }

    private bool AreAnyNotifications()
    {
        return _inAppNotifications is not null && _inAppNotifications.Count > 0;
    }
}
