using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Domain;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Events;

namespace Calvelix.Settings.Observers;

/// <summary>
/// Knows whether the dark theme is on: read from the settings and applied at startup, then kept up to date.
/// </summary>
public class AppAppearanceObserver : IAppAppearanceObserver, IInitialization, IHandle<DarkModeChanged>
{
    private readonly SettingsStorage _settingsStorage;

    public AppAppearanceObserver(SettingsStorage settingsStorage)
    {
        _settingsStorage = settingsStorage;
    }

    public bool IsDarkMode { get; private set; }

    public async Task Initialize()
    {
        IsDarkMode = await _settingsStorage.GetIsDarkMode();
        ThemeChanger.Set(IsDarkMode);
    }

    public Task HandleAsync(DarkModeChanged message, CancellationToken cancellationToken)
    {
        IsDarkMode = message.IsOn;
        return Task.CompletedTask;
    }
}
