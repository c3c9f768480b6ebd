/*
 * Ties one notification view to its taskbar icon: a close request closes the balloon, and
 * unloading disposes the icon, detaches both handlers and stops the thread's dispatcher loop.
 */
using TelleRen.ContextMenu.Commands.Notifications;
using Hardcodet.Wpf.TaskbarNotification;
using System;
using System.Windows;

namespace TelleRen.ContextMenu.Commands.Services;

public class NotificationContext
{
    private readonly TaskbarIcon _taskbarIcon;

    public NotificationContext(TaskbarIcon taskbarIcon, NotificationView view)
    {
        _taskbarIcon = taskbarIcon;
        Subscribe(view);
    }

    private void Subscribe(NotificationView view)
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
        try
        {
            _taskbarIcon.Dispose();
            Unsubscribe((NotificationView)sender);
        }
        finally
        {
            // Placed in finally so the Dispatcher.Run loop in Notifier.ShowNotification ends,
            // letting that notification thread exit, even if Dispose throws.
            System.Windows.Threading.Dispatcher.CurrentDispatcher.InvokeShutdown();
        }
    }

    private void Unsubscribe(NotificationView view)
    {
        view.CloseRequested -= OnCloseRequested;
        view.Unloaded -= OnUnloaded;
    }
}
