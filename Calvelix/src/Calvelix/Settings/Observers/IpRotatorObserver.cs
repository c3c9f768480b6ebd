using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Events;

namespace Calvelix.Settings.Observers;

/// <summary>
/// Knows whether the IP rotator is on: read at startup, then kept up to date.
/// </summary>
public class IpRotatorObserver : IIpRotatorObserver, IHandle<ListenIpRotatorChanged>
{
    private readonly SettingsStorage _settingsStorage;

    public IpRotatorObserver(SettingsStorage settingsStorage)
    {
        _settingsStorage = settingsStorage;
    }

    public bool IsOn { get; private set; }

    public async Task Initialize()
    {
        IsOn = await _settingsStorage.GetIsIpRotatorEnabled();
    }

    public Task HandleAsync(ListenIpRotatorChanged message, CancellationToken cancellationToken)
    {
        IsOn = message.IsOn;
        return Task.CompletedTask;
    }
}
