using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Events;

namespace Calvelix.Settings.Observers;

/// <summary>
/// Knows whether CleanWeb is on: read at startup, then kept up to date.
/// </summary>
public class CleanWebObserver : ICleanWebObserver, IHandle<CleanWebChanged>
{
    private readonly SettingsStorage _settingsStorage;

    public CleanWebObserver(SettingsStorage settingsStorage)
    {
        _settingsStorage = settingsStorage;
    }

    /// <summary>
    /// False until Initialize completes.
    /// </summary>
    public bool IsCleanWebEnabled { get; private set; }

    public async Task Initialize()
    {
        IsCleanWebEnabled = await _settingsStorage.GetCleanWeb();
    }

    /// <summary>
    /// Only the in-memory value changes here; the setting is not read again.
    /// </summary>
    public Task HandleAsync(CleanWebChanged message, CancellationToken cancellationToken)
    {
        IsCleanWebEnabled = message.IsOn;
        return Task.CompletedTask;
    }
}
