/*
 * Manages the header's banners. Static banners live in the conductor's item list with one shown at
 * a time, while a single timed banner sits in its own property and is cleared by a timer.
 * HeaderNotificationChanged messages are routed by display kind into add or remove paths, which
 * create banners through the injected factory with a severity looked up per type. Static changes
 * are serialized by an async lock. Activating or deactivating a Home-severity banner publishes
 * whether any banner is active. Logging out closes the active banner and empties the list.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Application;
using Calvelix.Domain.Authentication.Events;
using Calvelix.Domain.Concurrency;
using Calvelix.Notifications.HomeNotifications.Events;
using Calvelix.Notifications.HomeNotifications.Types;
using Calvelix.Notifications.HomeNotifications.Variations;
using Calvelix.Utilities;
using Action = System.Action;


namespace Calvelix.Notifications.HomeNotifications.ViewModels;

public class NotificationsHeaderViewModel : Conductor<NotificationViewModel>.Collection.OneActive, IHandle<UserLoggedOut>,
                                            IHandle<HeaderNotificationChanged> {
   private readonly bool _areInvertedColors;

   private readonly IEventAggregator _eventAggregator;

   /// <summary>
   /// Serializes ToggleStaticNotification so an add and a remove cannot interleave their checks of
   /// Items with the awaited activation calls. The timed path does not take this lock.
   /// </summary>
   private readonly AsyncLock _lock = new();

   private readonly NotificationViewModel.Factory _notificationFactory;

   private readonly System.TimeSpan _notificationTimeout;

   private readonly ITimerObsolete _timer;

   /// <summary>
   /// Kept outside Items, so the timed banner takes no part in the conductor's activation or the
   /// Home visibility event.
   /// </summary>
   private NotificationViewModel? _timeoutNotification;

   public NotificationsHeaderViewModel(IEventAggregator eventAggregator,
                                       ITimerObsolete timer,
                                       AppOptions appOptions,
                                       NotificationViewModel.Factory notificationFactory,
                                       bool areInvertedColors = false) {
      _eventAggregator     = eventAggregator;
      _timer               = timer;
      _notificationFactory = notificationFactory;
      _notificationTimeout = appOptions.HeaderNotificationTimeout;
      _areInvertedColors   = areInvertedColors;
   }

   public NotificationViewModel? TimeoutNotification {
      get => _timeoutNotification;
      private set => Set(ref _timeoutNotification, value);
   }

   /// <summary>
   /// The timed path drops the button action, custom message and close flag, so timed banners
   /// always use localized text and have no action.
   /// </summary>
   public async Task HandleAsync(HeaderNotificationChanged message, CancellationToken cancellationToken) {
      switch (message.NotificationDisplay) {
         case NotificationDisplay.Static:
            await ToggleStaticNotification(message.IsActive,
                                           message.NotificationType,
                                           message.ButtonAction,
                                           message.CustomMessage,
                                           message.IsIconVisible,
                                           message.ShouldCloseAfterAction);

            break;
         case NotificationDisplay.Timeout:
            ToggleTimeoutNotification(message.IsActive,
                                      message.NotificationType,
                                      message.IsIconVisible);

            break;
      }
   }

   public async Task HandleAsync(UserLoggedOut message, CancellationToken cancellationToken) {
      // DeactivateItemAsync returns early when nothing is active. The remaining inactive banners
      // are then dropped from Items.
      await DeactivateItemAsync(ActiveItem, true, cancellationToken);
      Items.Clear();
   }

   /// <summary>
   /// A null item arrives when CreateNotification finds no variation for the type, so such types
   /// are never shown. Because the base conductor makes a newly added item active, the newest
   /// static banner takes the header.
   /// </summary>
   public override async Task ActivateItemAsync(NotificationViewModel? item, CancellationToken token = default) {
      if (item is null) {
         return;
      }

      await base.ActivateItemAsync(item, token);

      await PublishHomeNotificationVisibilityChanged(item.NotificationSeverity);
   }

   public override async Task DeactivateItemAsync(NotificationViewModel? item, bool close, CancellationToken token = default) {
      if (item is null) {
         return;
      }

      await base.DeactivateItemAsync(item, close, token);

      // Published after the base call, so the flag reflects whether ActiveItem is still set.
      await PublishHomeNotificationVisibilityChanged(item.NotificationSeverity);
   }

   private async Task ToggleStaticNotification(bool isActive,
                                               NotificationType notificationType,
                                               Action? buttonAction = null,
                                               string customMessage = "",
                                               bool isIconVisible = false,
                                               bool closeAfterAction = false) {
      using var _ = await _lock.LockAsync();

      if (isActive) {
         await AddStaticNotification(notificationType, buttonAction, customMessage, isIconVisible, closeAfterAction);

         return;
      }

      // After removal, the banner to show is picked again from the ones that remain. Adding skips
      // this step, so a new banner stays active.
      await RemoveStaticNotification(notificationType);
      await ActivatePreviousNotification();
   }

   private void ToggleTimeoutNotification(bool isActive, NotificationType notificationType, bool isIconVisible) {
      if (isActive) {
         AddTimeoutNotification(notificationType, isIconVisible);

         return;
      }

      // Only a matching type is cleared, so a remove for one type cannot hide a different timed
      // banner that replaced it.
      if (TimeoutNotification?.NotificationType == notificationType) {
         RemoveTimeoutNotification();
      }
   }

   private void AddTimeoutNotification(NotificationType notificationType, bool isIconVisible) {
      // Replaces any current timed banner rather than queueing it. The timer is handed
      // RemoveTimeoutNotification as the callback that clears the banner after the configured
      // timeout.
      TimeoutNotification = CreateNotification(notificationType, isIconVisible: isIconVisible);
      _timer.Start(_notificationTimeout, RemoveTimeoutNotification, false);
   }

   private Task RemoveTimeoutNotification() {
      TimeoutNotification = null;
      _timer.Stop();

      return Task.CompletedTask;
   }

   private async Task AddStaticNotification(NotificationType notificationType,
                                            Action? buttonAction = null,
                                            string customMessage = "",
                                            bool isIconVisible = false,
                                            bool closeAfterAction = false) {
      // There is at most one static banner per type. A repeated add is ignored, so its action,
      // message and icon flag are not updated.
      if (Items.Any(a => a.NotificationType == notificationType)) {
         return;
      }

      await ActivateItemAsync(CreateNotification(notificationType, buttonAction, customMessage, isIconVisible, closeAfterAction));
   }

   private async Task RemoveStaticNotification(NotificationType notificationType) {
      // If the type is not in Items, FindNotificationByType yields null despite the null-forgiving
      // operator, and DeactivateItemAsync then does nothing.
      if (AnyActiveStaticNotifications()) {
         var notification = FindNotificationByType(notificationType);
         await DeactivateItemAsync(notification, true);
      }
   }

   private async Task ActivatePreviousNotification() {
      if (!AnyActiveStaticNotifications()) {
         return;
      }

      // Picks the remaining banner whose NotificationType has the smallest underlying value, so
      // enum order acts as priority. For example, if banners with values 3 and 7 remain, the one
      // with value 3 is activated, whatever the base conductor left active.
      var notification = FindNotificationByType(Items.Min(a => a.NotificationType));
      await ActivateItemAsync(notification);
   }

   private NotificationViewModel? CreateNotification(NotificationType notificationType,
                                                     Action? buttonAction = null,
                                                     string customMessage = "",
                                                     bool isIconVisible = false,
                                                     bool closeAfterAction = false,
                                                     (string Title, Action Handle) retryInformation = default) {
      // Variations gives the severity for each type and also limits which types can appear in the
      // header.
      if (!HeaderNotifications.Variations.ContainsKey(notificationType)) {
         return null;
      }

      return _notificationFactory.Invoke(notificationType,
                                         HeaderNotifications.Variations[notificationType],
                                         buttonAction,
                                         customMessage,
                                         _areInvertedColors,
                                         isIconVisible,
                                         closeAfterAction);
   }

   private async Task PublishHomeNotificationVisibilityChanged(NotificationSeverity notificationSeverity) {
      if (notificationSeverity == NotificationSeverity.Home) {
         await _eventAggregator.PublishOnUIThreadAsync(new HomeNotificationVisibilityChanged(ActiveItem is not null));
      }
   }

   private NotificationViewModel FindNotificationByType(NotificationType notificationType) =>
      Items.FirstOrDefault(q => q.NotificationType == notificationType)!;

   private bool AnyActiveStaticNotifications() => Items.Any();

   public delegate NotificationsHeaderViewModel Factory(bool areInvertedColors = false);
}
