/*
 * Groups the connect, pause, exit-location, location-display and progress child view models into
 * one control panel. It also tracks dark mode, loading the stored value when activated and
 * following DarkModeChanged messages afterwards. A separate flag for pause-button visibility
 * follows PauseVpnState messages.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Events;
using Calvelix.Locations.ViewModels;
using Calvelix.Notifications.HomeNotifications.ViewModels;
using Calvelix.ServiceContracts.PauseVpn;

namespace Calvelix.Home.ViewModels;

public class VpnConnectionControlViewModel :
    AppScreen,
    IHandle<DarkModeChanged>,
    IHandle<PauseVpnState>
{
    /// <summary>
    /// The concrete settings class is injected here, not the interface, and it is only used to read
    /// dark mode.
    /// </summary>
    private readonly SettingsStorage _settingsStorage;
    private bool _isDarkMode;
    private bool _isPauseButtonVisible;

    public VpnConnectionControlViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        SettingsStorage settingsStorage,
        ConnectButtonViewModel connectButton,
        PauseButtonViewModel pauseButton,
        ChangeExitLocationButtonViewModel changeExitLocation,
        LocationConnectionDisplayViewModel locationConnectionDisplay,
        ConnectionProgressViewModel connectionProgress)
        : base(eventAggregator, analyticsController)
    {
        _settingsStorage = settingsStorage;
        ConnectButton = connectButton;
        PauseButton = pauseButton;
        ChangeExitLocation = changeExitLocation;
        LocationConnectionDisplay = locationConnectionDisplay;
        // The children are injected as ready-made instances and only exposed here; their own state
        // comes from their own message handlers.
        ConnectionProgress = connectionProgress;
    }

    public ConnectButtonViewModel ConnectButton { get; }

    public PauseButtonViewModel PauseButton { get; }

    public ChangeExitLocationButtonViewModel ChangeExitLocation { get; }

    public LocationConnectionDisplayViewModel LocationConnectionDisplay { get; }

    public ConnectionProgressViewModel ConnectionProgress { get; }

    public bool IsPauseButtonVisible
    {
        get => _isPauseButtonVisible;
        set => Set(ref _isPauseButtonVisible, value);
    }

    public bool IsDarkMode
    {
        get => _isDarkMode;
        set => Set(ref _isDarkMode, value);
    }

    public Task HandleAsync(DarkModeChanged message, CancellationToken cancellationToken)
    {
        IsDarkMode = message.IsOn;
        return Task.CompletedTask;
    }

    public Task HandleAsync(PauseVpnState message, CancellationToken cancellationToken)
    {
        // True for every pause state except Disabled, so Pausing, Paused, Disabling and Resuming
        // all show the button.
        IsPauseButtonVisible = message.State != PauseStates.Disabled;
        return Task.CompletedTask;
    }

    internal override async Task ActivateAsync()
    {
        // Loads the stored theme on activation, because messages sent before activation never
        // reached this instance.
        IsDarkMode = await _settingsStorage.GetIsDarkMode();
    }
}
