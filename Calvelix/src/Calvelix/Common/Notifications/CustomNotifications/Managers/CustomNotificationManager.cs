/*
 * Shows one custom notification at a time as a taskbar-icon popup, and tracks it as the current
 * notification until it closes. ShowNotification takes an async lock and makes the model current,
 * which moves the close-request subscription onto it. It then activates the model, closes any
 * popup already shown, and builds and shows the new view on the UI thread. On failure the current
 * notification is cleared. When the model raises CloseRequested, the handler unsubscribes and
 * closes the popup under the lock, but only if that model is still current. It also publishes a
 * NotificationClosed event carrying the category and the dismissal flag.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls.Primitives;
using Caliburn.Micro;
using FluentResults;
using Calvelix.Application.Utilities;
using Calvelix.Common.Notifications.CustomNotifications.Events;
using Calvelix.Common.Notifications.CustomNotifications.Factories;
using Calvelix.Common.Notifications.CustomNotifications.Models;
using Calvelix.Common.Notifications.CustomNotifications.ViewModels;
using Calvelix.Utilities;
using Calvelix.Notifications.DesktopNotifications;
using NLog;

namespace Calvelix.Common.Notifications.CustomNotifications.Managers
{
    public class CustomNotificationManager : ICustomNotificationManager
    {
        private readonly ILogger _logger = LogManager.GetCurrentClassLogger();
        private readonly IEventAggregator _eventAggregator;
        private readonly IUserInterfaceThreadExecutor _userInterfaceThreadExecutor;
        private readonly ITaskbarIcon _taskbarIcon;
        private readonly INotificationViewFactory _notificationViewFactory;
        /// <summary>
        /// Serializes showing and closing, so a close request cannot clear the current notification
        /// while another is being shown.
        /// </summary>
        private readonly AsyncLock _lock = new();

        /// <summary>
        /// The only model subscribed to CloseRequested; it changes only through
        /// SetCurrentNotification.
        /// </summary>
        private CustomNotificationViewModel? _currentNotification;

        public CustomNotificationManager(ITaskbarIcon taskbarIcon, INotificationViewFactory notificationViewFactory,
            IEventAggregator eventAggregator, IUserInterfaceThreadExecutor userInterfaceThreadExecutor)
        {
            _taskbarIcon = taskbarIcon;
            _notificationViewFactory = notificationViewFactory;
            _eventAggregator = eventAggregator;
            _userInterfaceThreadExecutor = userInterfaceThreadExecutor;
        }

        public async Task<Result> ShowNotification(CustomNotificationViewModel model)
        {
            using var _ = await _lock.LockAsync();
            
            // Subscribing before activation means a close request raised during the show is still
            // handled; its close waits for this lock and runs after the show finishes.
            SetCurrentNotification(model);

            var result = await ActivateModelAndShow(model);

            // Clearing the model on failure also unsubscribes it, so a failed notification cannot
            // close a later one.
            result.OnFailure(() =>
            {
                _logger.Warn($"Failed to show notification {model.GetType()}");
                SetCurrentNotification(null);
            });

            return result;
        }
        
        public CustomNotificationViewModel? GetCurrentNotification() => _currentNotification;

        private void OnCloseRequested(object? sender, NotificationCloseDetails closeDetails)
        {
            // Senders that are not notification view models are ignored.
            if (sender is not CustomNotificationViewModel notification)
            {
                return;
            }

            UnsubscribeFromEvents(notification);
            CloseNotification(notification);
            // The event is published straight away, while the popup close waits for the lock, so
            // listeners can hear of the close before the popup is gone.
            NotifyNotificationClosed(notification.CategoryType, closeDetails.IsDismissed);
        }
        
        /// <summary>
        /// Not awaited: the caller does not wait for the subscribers' handlers.
        /// </summary>
        private void NotifyNotificationClosed(NotificationCategoryType categoryType, bool isDismissed) =>
            _eventAggregator
                .PublishOnCurrentThreadAsync(new NotificationClosed
                    { CategoryType = categoryType, IsDismissed = isDismissed }).Forget();

        private async Task<Result> ActivateModelAndShow(CustomNotificationViewModel model)
        {
            await model.ActivateAsync();
            // Any popup already on screen is closed first, so at most one is shown at a time.
            CloseAllNotifications();
            return TryShow(model);
        }

        private Result TryShow(CustomNotificationViewModel model)
        {
            // Exceptions thrown out of Execute while building or showing the view become a failed
            // Result instead of propagating.
            return Result.Try(() => _userInterfaceThreadExecutor.Execute(() =>
            {
                UIElement view = _notificationViewFactory.CreateView(model);
                _taskbarIcon.ShowNotification(view, PopupAnimation.Fade, null);
            }));
        }

        private void CloseNotification(CustomNotificationViewModel model)
        {
            // Not awaited: the close runs whenever the lock becomes free.
            CloseWhenUnlocked().Forget();

            async Task CloseWhenUnlocked()
            {
                using (await _lock.LockAsync())
                {
                    // If a newer notification has replaced this one, the close is skipped so the
                    // stale request does not hide the newer popup.
                    if (model != _currentNotification) return;

                    CloseAllNotifications();
                    SetCurrentNotification(null);
                }
            }
        }
        
        private void SetCurrentNotification(CustomNotificationViewModel? model)
        {
            // The previous model is unsubscribed first, so at most one model ever holds the
            // handler.
            if (_currentNotification is not null)
            {
                UnsubscribeFromEvents(_currentNotification);
            }

            _currentNotification = model;

            if (_currentNotification is not null)
            {
                SubscribeToEvents(_currentNotification);
            }
        }
        
        private void SubscribeToEvents(CustomNotificationViewModel model)
        {
            model.CloseRequested += OnCloseRequested;
        }

        private void UnsubscribeFromEvents(CustomNotificationViewModel model)
        {
            model.CloseRequested -= OnCloseRequested;
        }
        
        private void CloseAllNotifications()
        {
            // Closing the taskbar popup is routed through the UI-thread executor.
            _userInterfaceThreadExecutor.Execute(_taskbarIcon.CloseNotification);
        }
    }
}
