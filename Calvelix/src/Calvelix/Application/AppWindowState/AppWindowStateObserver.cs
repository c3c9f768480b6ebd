/*
 * Reports the app as in the foreground only while its window is active and the session is not
 * locked, taking the lock state from session-switch messages delivered by the event aggregator.
 */
using System.Threading;
using System.Threading.Tasks;
using Calvelix.Application.Initialization;
using Calvelix.Domain.Computer.Events;
using Caliburn.Micro;

namespace Calvelix.Application.AppWindowState
{
    public class AppWindowStateObserver : IAppWindowStateObserver,
        IHandle<SessionSwitched>
    {
        private bool _isScreenLocked;

        public bool IsAppInForeground()
        {
            return AppSingleInstance.IsWindowActive && !_isScreenLocked;
        }

        public Task HandleAsync(SessionSwitched message, CancellationToken cancellationToken)
        {
            _isScreenLocked = message.IsLocked;

            return Task.CompletedTask;
        }
    }
}
