using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Events;

namespace Calvelix.Settings.Observers;

/// <summary>
/// Knows whether the app starts with Windows, and minimized: read at startup, then kept up to date.
/// </summary>
public class AutoStartObserver : IAutoStartObserver, IHandle<StartWithOsChanged>
{
    private readonly SettingsStorage _settingsStorage;

    public AutoStartObserver(SettingsStorage settingsStorage)
    {
        _settingsStorage = settingsStorage;
    }

    /// <summary>
    /// Both values keep their defaults until Initialize completes.
    /// </summary>
    public bool OsAutoStartEnabled { get; private set; }

    public bool StartMinimizedEnabled { get; private set; }

    public async Task Initialize()
    {
        OsAutoStartEnabled = await _settingsStorage.GetOsAutoStart();
        StartMinimizedEnabled = await _settingsStorage.GetStartMinimized();
    }

    /// <summary>
    /// One message always carries both values, so they are updated together.
    /// </summary>
    public Task HandleAsync(StartWithOsChanged message, CancellationToken cancellationToken)
    {
        OsAutoStartEnabled = message.IsAutoStartOn;
        StartMinimizedEnabled = message.IsStartMinimized;
        return Task.CompletedTask;
    }
}
