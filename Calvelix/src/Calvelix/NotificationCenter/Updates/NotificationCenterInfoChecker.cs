/*
 * Refreshes notifications from the service, and retries failed notification-center events, when
 * the user logs in or the window gets attention. Attention here means the app brought to front,
 * the mouse entering, the window opening, or the session unlocking while the window is active.
 * RefreshInfo throttles all of these: it runs only for a logged-in user, and only when more than
 * InAppNotificationsFetchDelay has passed since the last run.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application.Initialization;
using Calvelix.Domain.Authentication;
using Calvelix.Domain.Authentication.Events;
using Calvelix.Domain.Computer.Events;
using Calvelix.Domain.NotificationCenter;
using Calvelix.Domain.Window.Events;
using Calvelix.Infrastructure.NotificationCenter.InAppEvents;
using Calvelix.Utilities.Timing;

namespace Calvelix.NotificationCenter.Updates;

public class NotificationCenterInfoChecker :
    IHandle<UserLoggedIn>,
    IHandle<SessionSwitched>,
    IHandle<WindowStateChanged>,
    IHandle<AppBroughtToFront>,
    IHandle<MouseEnteredWindow>
{
    private readonly INotificationCenterService _service;
    private readonly ITimeProvider _timeProvider;
    private readonly INotificationCenterEventLoop _eventLoop;
    private readonly IUserManager _userManager;
    private readonly NotificationCenterOptions _options;
    /// <summary>
    /// Starts at default(DateTimeOffset), so the first refresh for a logged-in user is never
    /// throttled.
    /// </summary>
    private DateTimeOffset _lastCheck;

    public NotificationCenterInfoChecker(INotificationCenterService service, ITimeProvider timeProvider, INotificationCenterEventLoop eventLoop,
        IUserManager userManager, NotificationCenterOptions options)
    {
        _service = service;
        _timeProvider = timeProvider;
        _eventLoop = eventLoop;
        _userManager = userManager;
        _options = options;
    }

    public async Task HandleAsync(AppBroughtToFront message, CancellationToken cancellationToken)
    {
        await RefreshInfo();
    }

    public async Task HandleAsync(MouseEnteredWindow message, CancellationToken cancellationToken)
    {
        await RefreshInfo();
    }

    public async Task HandleAsync(SessionSwitched message, CancellationToken cancellationToken)
    {
        // A lock, or an unlock while the window is inactive, triggers no refresh.
        if (!message.IsLocked && AppSingleInstance.IsWindowActive)
        {
            await RefreshInfo();
        }
    }

    public async Task HandleAsync(UserLoggedIn message, CancellationToken cancellationToken)
    {
        await RefreshInfo();
    }

    public async Task HandleAsync(WindowStateChanged message, CancellationToken cancellationToken)
    {
        if (message.IsOpen)
        {
            await RefreshInfo();
        }
    }

    private async Task RefreshInfo()
    {
        if (!ShouldRefresh()) return;
        // The timestamp is set before the awaits. Events that arrive during a refresh are
        // throttled instead of starting a second fetch, and a refresh that throws still waits out
        // the full delay.
        _lastCheck = _timeProvider.NowUtcWithOffset();
        await _service.RefreshNotifications();
        await _eventLoop.TrySendFailedEvents();
    }

    private bool ShouldRefresh()
    {
        // Example: with a five-minute delay, a mouse entry four minutes after the last run does
        // nothing, while one at six minutes refreshes.
        return _userManager.IsUserLoggedIn() &&
               _timeProvider.NowUtcWithOffset().Subtract(_lastCheck) > _options.InAppNotificationsFetchDelay;
    }
}
