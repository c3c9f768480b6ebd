using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Calvelix.Application;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Events;
using Calvelix.Settings.Observers;

namespace Calvelix.Features.CleanWeb;

/// <summary>
/// The VPN settings' CleanWeb switch: it saves the new choice, which the VPN connection applies;
/// the shown state follows CleanWebChanged.
/// </summary>
public class CleanWebViewModel : AppScreen, IHandle<CleanWebChanged>
{
    private readonly SettingsStorage _settingsStorage;
    private readonly ICleanWebObserver _cleanWebObserver;
    private bool _isCleanWebEnabled;

    public CleanWebViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController,
        SettingsStorage settingsStorage, ICleanWebObserver cleanWebObserver)
        : base(eventAggregator, analyticsController)
    {
        _settingsStorage = settingsStorage;
        _cleanWebObserver = cleanWebObserver;

        // The command saves the opposite of the shown state but does not set IsCleanWebEnabled
        // itself. The switch only changes when CleanWebChanged arrives, so a failed save leaves it
        // as it was.
        ToggleCleanWebCommand = new AsyncRelayCommand(() => _settingsStorage.SaveCleanWeb(!IsCleanWebEnabled));
    }

    public IAsyncRelayCommand ToggleCleanWebCommand { get; }

    public bool IsCleanWebEnabled
    {
        get => _isCleanWebEnabled;
        // Set raises a property change only when the value actually differs.
        private set => Set(ref _isCleanWebEnabled, value);
    }

    public Task HandleAsync(CleanWebChanged message, CancellationToken cancellationToken)
    {
        IsCleanWebEnabled = message.IsOn;
        return Task.CompletedTask;
    }

    internal override Task InitializeAsync()
    {
        // Seeds the switch from the observer's current value, so the first view is right before
        // any CleanWebChanged message arrives.
        IsCleanWebEnabled = _cleanWebObserver.IsCleanWebEnabled;
        return Task.CompletedTask;
    }
}
