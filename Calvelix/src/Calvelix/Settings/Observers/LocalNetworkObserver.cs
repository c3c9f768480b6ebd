using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Events;

namespace Calvelix.Settings.Observers;

/// <summary>
/// Knows whether the local network stays visible while connected: read at startup, then kept up to
/// date.
/// </summary>
public class LocalNetworkObserver : ILocalNetworkObserver, IHandle<LocalNetworkVisibilityChanged>
{
    private readonly SettingsStorage _settingsStorage;

    public LocalNetworkObserver(SettingsStorage settingsStorage)
    {
        _settingsStorage = settingsStorage;
    }

    public bool IsVisible { get; private set; }

    public async Task Initialize()
    {
        IsVisible = await _settingsStorage.GetIsLocalNetworkEnabled();
    }

    public Task HandleAsync(LocalNetworkVisibilityChanged message, CancellationToken cancellationToken)
    {
        IsVisible = message.IsVisible;
        return Task.CompletedTask;
    }
}
