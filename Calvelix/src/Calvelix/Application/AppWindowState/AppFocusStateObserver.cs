/*
 * Tracks the application's focus from event-aggregator messages. Focus, loss of focus, closing and
 * hiding set FocusState, while session switches record whether the screen is locked. Each handler
 * only stores a value and returns a completed task. IsAppInForeground combines the window-active
 * flag from AppSingleInstance with the lock flag, so it can be false while FocusState still says
 * Focused.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application.Initialization;
using Calvelix.Common.Shutdown.Events;
using Calvelix.Domain.Computer.Events;
using Calvelix.Domain.Window.Events;

namespace Calvelix.Application.AppWindowState
{
    public class AppFocusStateObserver : IAppFocusStateObserver,
                                         IHandle<SessionSwitched>,
                                         IHandle<AppFocused>,
                                         IHandle<AppFocusLost>,
                                         IHandle<AppClosed>,
                                         IHandle<AppHidden>
    {
        private bool _isScreenLocked;
        public AppFocusState FocusState { get; private set; }

        public bool IsAppInForeground()
        {
            // An active window behind a locked session does not count as being in the foreground.
            return AppSingleInstance.IsWindowActive && !_isScreenLocked;
        }

        public Task HandleAsync(SessionSwitched message, CancellationToken cancellationToken)
        {
            _isScreenLocked = message.IsLocked;
            return Task.CompletedTask;
        }

        public Task HandleAsync(AppFocused message, CancellationToken cancellationToken)
        {
            FocusState = AppFocusState.Focused;
            return Task.CompletedTask;
        }

        public Task HandleAsync(AppFocusLost message, CancellationToken cancellationToken)
        {
            FocusState = AppFocusState.NotFocused;
            return Task.CompletedTask;
        }

        public Task HandleAsync(AppClosed message, CancellationToken cancellationToken)
        {
            // Closing and hiding are treated the same as losing focus.
            FocusState = AppFocusState.NotFocused;
            return Task.CompletedTask;
        }

        public Task HandleAsync(AppHidden message, CancellationToken cancellationToken)
        {
            FocusState = AppFocusState.NotFocused;
            return Task.CompletedTask;
        }
    }
}
