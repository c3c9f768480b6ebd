using System;

namespace Calvelix.Domain
{
    /// <summary>
    /// Only events are exposed, with no query for the current state, so listeners learn the state
    /// when an event is raised.
    /// </summary>
    public interface IBackgroundService
    {
        /// <summary>
        ///     Event raised when background service apps are not running
        /// </summary>
        event EventHandler<EventArgs> ServiceNotRunning;

        /// <summary>
        ///     Event raised when background service apps are running
        /// </summary>
        event EventHandler<EventArgs> ServiceRunning;
    }
}
