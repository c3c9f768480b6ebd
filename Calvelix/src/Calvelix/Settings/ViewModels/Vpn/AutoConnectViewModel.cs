using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Calvelix.Application;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Events;
using Calvelix.Settings.Observers;

namespace Calvelix.Settings.ViewModels.Vpn;

/// <summary>
/// The VPN settings' auto-connect switch, with the auto-connect location; the location and the
/// trusted networks are chosen on the auto-connect settings screen.
/// </summary>
public class AutoConnectViewModel : AppScreen, IHandle<AutoConnectStatusChanged>, IHandle<AutoConnectLocationChanged>
{
    private readonly SettingsStorage _settingsStorage;
    private readonly IAutoConnectObserver _autoConnectObserver;
    private readonly IAppNavigator _appNavigator;
    private bool _isAutoConnectEnabled;
    private Location _autoConnectLocation;

    public AutoConnectViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController,
        SettingsStorage settingsStorage, IAutoConnectObserver autoConnectObserver, IAppNavigator appNavigator)
        : base(eventAggregator, analyticsController)
    {
        _settingsStorage = settingsStorage;
        _autoConnectObserver = autoConnectObserver;
        _appNavigator = appNavigator;

        ToggleAutoConnectCommand = new AsyncRelayCommand(ToggleAutoConnect);
    }

    public IAsyncRelayCommand ToggleAutoConnectCommand { get; }

    public bool IsAutoConnectEnabled
    {
        get => _isAutoConnectEnabled;
        private set => Set(ref _isAutoConnectEnabled, value);
    }

    public Location AutoConnectLocation
    {
        get => _autoConnectLocation;
        private set => Set(ref _autoConnectLocation, value);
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

    /// <summary>
    /// The location and trusted networks are edited on that screen; this one only shows the
    /// location.
    /// </summary>
    public Task OpenAutoConnectSettings() => _appNavigator.OpenScreen<AutoConnectSettingsViewModel>();

    /// <summary>
    /// Seeds both values once from the observer; after that they change only through the two
    /// events.
    /// </summary>
    internal override Task InitializeAsync()
    {
        IsAutoConnectEnabled = _autoConnectObserver.IsAutoConnectEnabled;
        AutoConnectLocation = _autoConnectObserver.AutoConnectLocation;
        return Task.CompletedTask;
    }

    /// <summary>
    /// Writes storage only. The switch on screen flips when AutoConnectStatusChanged arrives, and
    /// the saved value is the inverse of what the screen shows, so a flag that lags behind storage
    /// saves the stored value again.
    /// </summary>
    private Task ToggleAutoConnect() => _settingsStorage.SaveAutoConnectEnabled(!IsAutoConnectEnabled);
}
