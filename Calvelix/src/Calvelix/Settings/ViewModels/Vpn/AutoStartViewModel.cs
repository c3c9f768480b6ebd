using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Calvelix.Application;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Events;
using Calvelix.Settings.Observers;

namespace Calvelix.Settings.ViewModels.Vpn;

/// <summary>
/// The VPN settings' start-with-Windows and start-minimized switches. A switch saves the new
/// choice and applies it to Windows; the shown state follows StartWithOsChanged.
/// </summary>
public class AutoStartViewModel : AppScreen, IHandle<StartWithOsChanged>
{
    private readonly SettingsStorage _settingsStorage;
    private readonly IAppOsAutoStartManager _appOsAutoStartManager;
    private readonly IAutoStartObserver _autoStartObserver;
    private bool _isAutoStartEnabled;
    private bool _isStartMinimizedEnabled;

    public AutoStartViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController,
        SettingsStorage settingsStorage, IAppOsAutoStartManager appOsAutoStartManager, IAutoStartObserver autoStartObserver)
        : base(eventAggregator, analyticsController)
    {
        _settingsStorage = settingsStorage;
        _appOsAutoStartManager = appOsAutoStartManager;
        _autoStartObserver = autoStartObserver;

        // Neither command sets a flag directly; the switches follow StartWithOsChanged.
        ToggleAutoStartCommand = new AsyncRelayCommand(ToggleAutoStart);
        ToggleStartMinimizedCommand = new AsyncRelayCommand(ToggleStartMinimized);
    }

    public IAsyncRelayCommand ToggleAutoStartCommand { get; }

    public IAsyncRelayCommand ToggleStartMinimizedCommand { get; }

    public bool IsAutoStartEnabled
    {
        get => _isAutoStartEnabled;
        private set => Set(ref _isAutoStartEnabled, value);
    }

    public bool IsStartMinimizedEnabled
    {
        get => _isStartMinimizedEnabled;
        private set => Set(ref _isStartMinimizedEnabled, value);
    }

    public Task HandleAsync(StartWithOsChanged message, CancellationToken cancellationToken)
    {
        IsAutoStartEnabled = message.IsAutoStartOn;
        IsStartMinimizedEnabled = message.IsStartMinimized;
        return Task.CompletedTask;
    }

    /// <summary>
    /// The initial state comes from the observer; each StartWithOsChanged event later replaces both
    /// flags together.
    /// </summary>
    internal override Task InitializeAsync()
    {
        IsAutoStartEnabled = _autoStartObserver.OsAutoStartEnabled;
        IsStartMinimizedEnabled = _autoStartObserver.StartMinimizedEnabled;
        return Task.CompletedTask;
    }

    /// <summary>
    /// Save comes before apply. SetAutoStart is passed no value, so it can only act on state set
    /// beforehand; swapping the two awaits would run it before the new choice is saved.
    /// </summary>
    private async Task ToggleAutoStart()
    {
        await _settingsStorage.SaveOsAutoStart(!IsAutoStartEnabled);
        await _appOsAutoStartManager.SetAutoStart();
    }

    /// <summary>
    /// Same save-then-apply order as ToggleAutoStart; the start-minimized choice also goes through
    /// SetAutoStart.
    /// </summary>
    private async Task ToggleStartMinimized()
    {
        await _settingsStorage.SaveStartMinimized(!IsStartMinimizedEnabled);
        await _appOsAutoStartManager.SetAutoStart();
    }
}
