/*
 * Shows a short-lived custom balloon saying a scan is in progress. Each notification creates its
 * own tray icon and view. A private context object ties the view's lifetime to that icon: it
 * closes the balloon when the view asks and, once the view unloads, disposes the icon and removes
 * its handlers. After the call returns, only those event subscriptions keep these objects
 * reachable.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using TelleRen.WinShell.Notifications;
using TelleRen.WinShell.Repositories;
using Hardcodet.Wpf.TaskbarNotification;

namespace TelleRen.WinShell.Services
{
    public class TrayNotifier : INotifier
    {
        /// <summary>
        /// The balloon timeout for ShowCustomBalloon, in milliseconds: 3000 closes the balloon
        /// after three seconds.
        /// </summary>
        private const int NotificationTimeout = 3000;

        private readonly ISettingsRepository _settingsRepository;

        public TrayNotifier(ISettingsRepository settingsRepository)
        {
            _settingsRepository = settingsRepository;
        }

        public void NotifyScanStarting()
        {
            var taskbarIcon = new TaskbarIcon();
            ScanNotificationView notification = CreateNotification(taskbarIcon);
            taskbarIcon.ShowCustomBalloon(notification, PopupAnimation.Fade, NotificationTimeout);
        }

        private ScanNotificationView CreateNotification(TaskbarIcon taskbarIcon)
        {
            var context = new TaskbarIconContext(taskbarIcon);
            var view = new ScanNotificationView();
            
            // The view model reads dark mode at construction from the shared cached settings.
            view.DataContext = new ScanNotificationViewModel(_settingsRepository);
            view.InitializeComponent();
            
            // Only the view's events reference the context, which in turn holds the icon, so the
            // icon stays reachable until Unloaded disposes it.
            context.Subscribe(view);

            return view;
        }

        private class TaskbarIconContext
        {
            private readonly TaskbarIcon _taskbarIcon;

            public TaskbarIconContext(TaskbarIcon taskbarIcon)
            {
                _taskbarIcon = taskbarIcon;
            }

            public void Subscribe(ScanNotificationView view)
            {
                view.CloseRequested += OnCloseRequested;
                view.Unloaded += OnUnloaded;
            }

            private void OnCloseRequested(object sender, EventArgs e)
            {
                _taskbarIcon.CloseBalloon();
            }

            private void OnUnloaded(object sender, EventArgs e)
            {
                _taskbarIcon.Dispose();
                // The sender is the view that raised Unloaded. Removing both handlers drops the
                // view's last references to this context.
                Unsubscribe((ScanNotificationView)sender);
            }

            private void Unsubscribe(ScanNotificationView view)
            {
                view.CloseRequested -= OnCloseRequested;
                view.Unloaded -= OnUnloaded;
            }
        }
    }
}
