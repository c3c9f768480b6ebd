using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Events;

namespace Calvelix.Settings.Observers;

/// <summary>
/// Knows whether auto-connect is on and to which location: read at startup, then kept up to date.
/// </summary>
public class AutoConnectObserver : IAutoConnectObserver, IHandle<AutoConnectStatusChanged>, IHandle<AutoConnectLocationChanged>
{
    private readonly SettingsStorage _settingsStorage;

    public AutoConnectObserver(SettingsStorage settingsStorage)
    {
        _settingsStorage = settingsStorage;
    }

    /// <summary>
    /// Both properties keep their default values until Initialize completes.
    /// </summary>
    public bool IsAutoConnectEnabled { get; private set; }

    public Location AutoConnectLocation { get; private set; }

    public async Task Initialize()
    {
        // The two settings are read one after the other; status and location then change
        // independently through separate events.
        IsAutoConnectEnabled = await _settingsStorage.GetAutoConnectEnabled();
        AutoConnectLocation = await _settingsStorage.GetAutoConnectLocation();
    }

    public Task HandleAsync(AutoConnectStatusChanged message, CancellationToken cancellationToken)
    {
        IsAutoConnectEnabled = message.IsOn;
        return Task.CompletedTask;
    }

    public Task HandleAsync(AutoConnectLocationChanged message, CancellationToken cancellationToken)
    {
        AutoConnectLocation = message.NewLocation;
        return Task.CompletedTask;
    }
}
