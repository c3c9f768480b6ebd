/*
 * Decides when to ask the UI to show or hide a connection rating prompt. The decision is driven by
 * VPN events, and every request goes out as a published message. After a session that really was
 * connected ends at the user's request from the home screen or tray popup, a persisted counter is
 * increased. A display request is published only when that counter is a multiple of the configured
 * frequency. Frequency and duration come first from option overrides, then from the
 * "feature_connection_rating" experiment config, then from option fallbacks. A hide request is
 * published when a new connection starts and on logout, and logout also resets the counter.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.ServiceContracts.VpnConnection.Models;
using Calvelix.Domain.Application;
using Calvelix.Domain.Authentication.Events;
using Calvelix.Domain.Experiments;
using Calvelix.Domain.Experiments.Models;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Events;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.ServiceContracts.VpnConnection.Events;
using Calvelix.Utilities;
using Calvelix.Vpn.Connection.Messages;

namespace Calvelix.Vpn.Connection.Managers;

public class VpnConnectionRatingDisplayManager :
    IHandle<VpnStateChanged>,
    IHandle<VpnConnectionFinishStarted>,
    IHandle<ExperimentsChanged>,
    IHandle<UserLoggedOut>
{
    private readonly ISettingsStorage _settingsStorage;
    private readonly IEventAggregator _eventAggregator;
    private readonly ConnectionRatingOptions _options;
    /// <summary>
    /// Replaced with a fresh lazy on ExperimentsChanged, so the next rating decision reads the
    /// updated experiments instead of a cached result.
    /// </summary>
    private LazyAsync<Experiment?> _experimentLazy;

    public VpnConnectionRatingDisplayManager(
        ISettingsStorage settingsStorage,
        IEventAggregator eventAggregator,
        ConnectionRatingOptions options)
    {
        _settingsStorage = settingsStorage;
        _options = options;
        _eventAggregator = eventAggregator;
        _experimentLazy = CreateExperimentLazy();
    }

    public Task HandleAsync(ExperimentsChanged message, CancellationToken cancellationToken)
    {
        _experimentLazy = CreateExperimentLazy();
        return Task.CompletedTask;
    }

    public async Task HandleAsync(UserLoggedOut message, CancellationToken cancellationToken)
    {
        // Resetting first means the next user starts counting from zero. The hide request then
        // clears any prompt still on screen.
        await _settingsStorage.ResetRatingDisplayCounter();
        await RequestToHideConnectionRating();
    }

    public async Task HandleAsync(VpnConnectionFinishStarted message, CancellationToken cancellationToken)
    {
        // Both checks must pass: the session had been connected, and the intent was Home or
        // TrayPopup. Any other intent skips the counter entirely.
        if (!message.WasConnected)
        {
            return;
        }

        if (!DidConnectionFinishIntentionally(message.ConnectionChangeIntent))
        {
            return;
        }

        await DisplayRatingIfNeeded();
    }

    public async Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
    {
        if (message.State is VpnState.Connecting)
        {
            // A prompt left from the previous session is hidden as soon as a new connection
            // begins.
            await RequestToHideConnectionRating();
        }
    }

    private async Task DisplayRatingIfNeeded()
    {
        var displayOptions = await GetRatingDisplayOptions();
        // The counter rises on every qualifying finish, whether or not the prompt is shown.
        var counter = await _settingsStorage.IncreaseRatingDisplayCounter();

        // With frequency 3, counts 1 and 2 return early and count 3 publishes a display request;
        // count 6 does so again.
        if (counter % displayOptions.DisplayFrequency is not 0)
        {
            return;
        }

        await RequestToDisplayConnectionRating(displayOptions.DisplayDuration);
    }

    private async Task<ConnectionRatingDisplayOptions> GetRatingDisplayOptions()
    {
        var experiment = await _experimentLazy.GetOrCreate();
        // Config is null when the experiment carries no rating config. The ?. chains below then
        // fall through to the fallbacks.
        var config = experiment.GetConfigValueOrDefault<ConnectionRatingExperimentConfig?>(null);
        
        return new ConnectionRatingDisplayOptions
        {
            DisplayFrequency = _options.DisplayFrequencyOverride
                               ?? config?.Frequency
                               ?? _options.DisplayFrequencyFallback,
            DisplayDuration = _options.DisplayDurationOverride
                              ?? (config?.Duration).Map(seconds => TimeSpan.FromSeconds(seconds))
                              ?? _options.DisplayDurationFallback,
        };
    }

    /// <summary>
    /// Defers reading experiments from settings storage until the first rating decision needs them.
    /// </summary>
    private LazyAsync<Experiment?> CreateExperimentLazy() => new(GetExperiment);

    private async Task<Experiment?> GetExperiment()
    {
        var experiments = await _settingsStorage.GetExperiments();
        return experiments.GetExperiment("feature_connection_rating");
    }

    private async Task RequestToDisplayConnectionRating(TimeSpan? displayDuration)
    {
        var message = new DisplayConnectionRatingRequested
        {
            DisplayDuration = displayDuration
        };

        // Published on the current thread, so this handler awaits the subscribers before it
        // returns.
        await _eventAggregator.PublishOnCurrentThreadAsync(message);
    }

    private async Task RequestToHideConnectionRating()
    {
        var message = new HideConnectionRatingRequested();
        await _eventAggregator.PublishOnCurrentThreadAsync(message);
    }

    private static bool DidConnectionFinishIntentionally(ConnectionChangeIntent connectionChangeIntent)
    {
        return connectionChangeIntent is ConnectionChangeIntent.Home
            or ConnectionChangeIntent.TrayPopup;
    }

    private record ConnectionRatingDisplayOptions
    {
        public required int DisplayFrequency { get; init; }
        public required TimeSpan? DisplayDuration { get; init; }
    }
}
