namespace Calvelix.Utilities.Diagnostics.EventViewer;

/// <summary>
/// The result holds at most the requested number of the newest system entries.
/// </summary>
public interface IEventLogProvider
{
    /// <summary>
    /// Retrieves the most recent system event log entries.
    /// </summary>
    /// <param name="count">The number of entries to retrieve.</param>
    /// <returns>Array of event log entries.</returns>
    EventLogEntry[] GetEventLogs(int count);
}
