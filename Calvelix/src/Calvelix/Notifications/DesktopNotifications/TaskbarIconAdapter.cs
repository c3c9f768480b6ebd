/*
 * Adapts the Hardcodet TaskbarIcon to ITaskbarIcon. Showing a custom balloon is skipped while
 * dynamic onboarding is active. Otherwise the balloon is shown and then moved to the bottom right
 * with a 16-pixel offset. Both operations catch and log any exception, so failures reach callers
 * only as log entries.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls.Primitives;
using Hardcodet.Wpf.TaskbarNotification;
using NLog;
using Calvelix.Features.DynamicOnboarding.Managers;
using Calvelix.TrayPopUp.Extensions;

namespace Calvelix.Notifications.DesktopNotifications;

public class TaskbarIconAdapter : ITaskbarIcon
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
    private const int NotificationOffsetInPixels = 16;
    
    private readonly TaskbarIcon _taskbarIcon;
    private readonly IDynamicOnboardingStateManager _dynamicOnboardingStateManager;

    public TaskbarIconAdapter(TaskbarIcon taskbarIcon, IDynamicOnboardingStateManager dynamicOnboardingStateManager)
    {
        _taskbarIcon = taskbarIcon;
        _dynamicOnboardingStateManager = dynamicOnboardingStateManager;
    }

    [Localizable(false)]
    public void CloseNotification()
    {
        try
        {
            _taskbarIcon.CloseBalloon();
        }
        catch (Exception e)
        {
            _logger.Error(e, "Could not close taskbar notification");
        }
    }

    [Localizable(false)]
    public void ShowNotification(UIElement balloon, PopupAnimation animation, int? timeout)
    {
        // The check comes before the try, so a call made during onboarding returns without
        // touching the icon or writing a log entry.
        if (_dynamicOnboardingStateManager.IsOnboardingActive)
        {
            // We do not want to play toast notifications on top of onboarding (at least that's the desired behavior as of now)
            return;
        }

        try
        {
            _taskbarIcon.ShowCustomBalloon(balloon, animation, timeout);
            // Runs after ShowCustomBalloon because CustomBalloon refers to the popup that call
            // sets up; if showing throws, repositioning is skipped.
            _taskbarIcon.CustomBalloon.PositionPopupToBottomRight(NotificationOffsetInPixels);
        }
        catch (Exception e)
        {
            _logger.Error(e, "Could not show taskbar notification");
        }
    }
}
