using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Events;

namespace Calvelix.Settings.Observers;

/// <summary>
/// Knows whether NoBorders (the restricted-mode check) is on: read at startup, then kept up to date.
/// </summary>
public class NoBordersObserver : INoBordersObserver, IHandle<OnNoBordersStatusChanged>
{
    private readonly SettingsStorage _settingsStorage;

    public NoBordersObserver(SettingsStorage settingsStorage)
    {
        _settingsStorage = settingsStorage;
    }

    public bool IsEnabled { get; private set; }

    public async Task Initialize()
    {
        IsEnabled = await _settingsStorage.GetIsRestrictionModeCheckEnabled();
    }

    public Task HandleAsync(OnNoBordersStatusChanged message, CancellationToken cancellationToken)
    {
        IsEnabled = message.IsOn;
        return Task.CompletedTask;
    }
}
