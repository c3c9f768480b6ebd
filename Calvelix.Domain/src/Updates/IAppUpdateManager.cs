namespace Calvelix.Domain.Updates;

/// <summary>
/// Update and RemindLater are each meant to run only after the event they answer has gone
/// unhandled.
/// </summary>
public interface IAppUpdateManager
{
    /// <summary>
    /// Fires when mandatory app update is needed.
    /// </summary>
    event EventHandler<UpdateNeededEventArgs> AppUpdateNeeded;

    /// <summary>
    /// Fires when app update is available.
    /// </summary>
    event EventHandler<UpdateAvailableEventArgs> AppUpdateAvailable;

    /// <summary>
    /// Fires when app shutdown is requested. See <see cref="IUpdaterCommunicationClient.SendShutdownRequest"/>. 
    /// </summary>
    event EventHandler AppShutdownRequested;

    /// <summary>
    /// Starts <see cref="IUpdaterCommunicationClient"/> and watches for new updates.
    /// </summary>
    /// <param name="updateRemindInterval">Time between each background check for new update.</param>
    Task Start(TimeSpan updateRemindInterval);

    /// <summary>
    /// Starts updater process. Must be called only after unhandled <see cref="AppUpdateNeeded"/> event.
    /// </summary>
    /// <returns>Correct result means that update code was sent to update service and it will start installing an update.</returns>
    Task<bool> Update();

    /// <summary>
    /// Postpones update notifications. Must be called only after unhandled <see cref="AppUpdateAvailable"/> event.
    /// </summary>
    Task RemindLater();

    /// <summary>
    /// Address of the change log shown for an update.
    /// </summary>
    string ChangeLogUrl { get; }
}
