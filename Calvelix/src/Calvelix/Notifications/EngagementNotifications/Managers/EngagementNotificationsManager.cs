/*
 * Decides when engagement notifications appear and publishes show or hide events for them on the
 * event aggregator. A connected session that ends through the tray or a manual connection raises a
 * stored counter, and the rating notification is shown only every Nth time. N and the display time
 * come from configured overrides, then the connection-rating experiment, then fallbacks. A
 * positive rating closes the rating notice and opens either the referral invitation or positive
 * feedback, chosen by a mediator query. Starting to connect and logging out close every
 * notification, and a change in experiments replaces the shared experiment loader.
 */
using Caliburn.Micro;
using Calvelix.Domain.Application;
using Calvelix.Domain.Authentication.Events;
using Calvelix.Domain.Experiments;
using Calvelix.Domain.Experiments.Models;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Events;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Features.Referral.Queries;
using Calvelix.Notifications.EngagementNotifications.Events;
using Calvelix.Notifications.EngagementNotifications.ViewModels;
using Calvelix.HomeTips.ViewModels;
using Calvelix.ServiceContracts.VpnConnection.Events;
using Calvelix.ServiceContracts.VpnConnection.Models;
using Calvelix.Utilities;
using MediatR;

namespace Calvelix.Notifications.EngagementNotifications.Managers;

public class EngagementNotificationsManager :
    IHandle<VpnStateChanged>,
    IHandle<VpnConnectionFinishStarted>,
    IHandle<ConnectionRatedPositively>,
    IHandle<ExperimentsChanged>,
    IHandle<UserLoggedOut>
{
    private readonly ISettingsStorage _settingsStorage;
    private readonly IEventAggregator _eventAggregator;
    private readonly IMediator _mediator;
    private readonly ConnectionRatingOptions _options;
    
    /// <summary>
    /// Shared by every rating decision, and replaced by a new loader when ExperimentsChanged
    /// arrives, so it is not readonly.
    /// </summary>
    private LazyAsync<Experiment> _experimentLazy;
    
    public EngagementNotificationsManager(ISettingsStorage settingsStorage, IEventAggregator eventAggregator, 
        IMediator mediator, ConnectionRatingOptions options)
    {
        _settingsStorage = settingsStorage;
        _options = options;
        _eventAggregator = eventAggregator;
        _mediator = mediator;
        // Built here so that GetRatingDisplayOptions has a loader even before any
        // ExperimentsChanged event arrives.
        _experimentLazy = CreateExperimentLazy();
    }
        
    public async Task HandleAsync(ConnectionRatedPositively message, CancellationToken cancellationToken)
    {
        // The rating notice is hidden before either follow-up notice is published; the
        // cancellation token is passed only to the mediator query.
        await SendHideConnectionRatingNotification();
        bool referralNotificationShouldBeShown = await _mediator.Send(new ShouldShowReferralNotificationQuery(), cancellationToken);
        if (referralNotificationShouldBeShown)
        {
            await SendShowReferralProgramNotification();
        }
        else
        {
            await SendShowPositiveRatingNotification();
        }
    }

    public Task HandleAsync(ExperimentsChanged message, CancellationToken cancellationToken)
    {
        _experimentLazy = CreateExperimentLazy();
        return Task.CompletedTask;
    }

    public async Task HandleAsync(UserLoggedOut message, CancellationToken cancellationToken)
    {
        // Resetting the counter restarts the every-Nth cycle for the next user.
        await _settingsStorage.ResetRatingDisplayCounter();
        await SendHideEngagementNotifications();
    }

    public async Task HandleAsync(VpnConnectionFinishStarted message, CancellationToken cancellationToken)
    {
        // Only sessions that really were connected count, and only tray or manual-connection
        // intents pass; other cases return before the counter is touched.
        if (!message.WasConnected)
        { 
            return;
        }
        if (!DidConnectionFinishIntentionally(message.ConnectionChangeIntent))
        { 
            return;
        }

        await ShowConnectionRatingNotificationIfNeeded();
    }

    public async Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
    {
        // Every other state is ignored.
        if (message.State == VpnState.Connecting)
        {
            await SendHideEngagementNotifications();
        }
    }

    private async Task ShowConnectionRatingNotificationIfNeeded()
    {
        ConnectionRatingDisplayOptions displayOptions = await GetRatingDisplayOptions();
        // The counter goes up before the check, so disconnects that show nothing still count. With
        // frequency 3, counts 1 and 2 return early, 3 shows the notice and 6 shows it again. A
        // frequency of 0 makes the modulo throw DivideByZeroException.
        int connectionRatedCounter = await _settingsStorage.IncreaseRatingDisplayCounter();
        if (connectionRatedCounter % displayOptions.DisplayFrequency != 0)
        { 
            return;
        }
        await SendShowConnectionRatingNotification(displayOptions.DisplayDuration);
    }

    private async Task<ConnectionRatingDisplayOptions> GetRatingDisplayOptions()
    {
        Experiment experiment = await _experimentLazy.GetOrCreate();
        // A null default means a missing experiment config falls through to the option fallbacks
        // below.
        ConnectionRatingExperimentConfig? ratingExperimentConfig = experiment.GetConfigValueOrDefault<ConnectionRatingExperimentConfig?>(null);
        
        // Order of precedence: options override, then experiment Frequency, then options fallback.
        // With no override and an experiment Frequency of 5, the result is 5.
        int displayFrequency = _options.DisplayFrequencyOverride 
                               ?? ratingExperimentConfig?.Frequency
                               ?? _options.DisplayFrequencyFallback;
        
        // The same order applies here; the experiment Duration is taken as seconds, so 10 becomes
        // a 10-second TimeSpan.
        TimeSpan displayDuration = _options.DisplayDurationOverride 
                                   ?? (ratingExperimentConfig?.Duration).Map(seconds => TimeSpan.FromSeconds(seconds))
                                   ?? _options.DisplayDurationFallback;
        
        return new ConnectionRatingDisplayOptions {
            DisplayFrequency = displayFrequency, 
            DisplayDuration = displayDuration
        };
    }

    private LazyAsync<Experiment> CreateExperimentLazy() => new(GetExperiment);

    private async Task<Experiment> GetExperiment()
    {
        var experiments = await _settingsStorage.GetExperiments();
        // The experiment is looked up by the key "feature_connection_rating" among the experiments
        // held in settings storage.
        return experiments.GetExperiment("feature_connection_rating");
    }
    
    private async Task SendShowConnectionRatingNotification(TimeSpan displayDuration)
    {
        await _eventAggregator.PublishOnCurrentThreadAsync(new ShowEngagementNotification
        {
            DisplayDuration = displayDuration,
            NotificationType = typeof(ConnectionRatingViewModel)
        });
    }

    private async Task SendHideConnectionRatingNotification()
    {
        await _eventAggregator.PublishOnCurrentThreadAsync(new HideEngagementNotification
        {
            NotificationType = typeof(ConnectionRatingViewModel)
        });
    }

    /// <summary>
    /// Positive feedback uses ResponseDisplayTimeout and does not depend on the experiment or on
    /// the rating duration options.
    /// </summary>
    private async Task SendShowPositiveRatingNotification()
    {
        await _eventAggregator.PublishOnCurrentThreadAsync(new ShowEngagementNotification
        {
            DisplayDuration = _options.ResponseDisplayTimeout,
            NotificationType = typeof(PositiveRatingFeedbackViewModel)
        });
    }
    
    private async Task SendShowReferralProgramNotification()
    {
        // The referral invitation uses the options override or fallback only, never the
        // experiment's Duration.
        await _eventAggregator.PublishOnCurrentThreadAsync(new ShowEngagementNotification
        {
            DisplayDuration = _options.DisplayDurationOverride ?? _options.DisplayDurationFallback,
            NotificationType = typeof(ReferralProgramInvitationViewModel)
        });
    }

    private async Task SendHideEngagementNotifications()
    {
        await _eventAggregator.PublishOnCurrentThreadAsync(new HideAllEngagementNotifications());
    }

#pragma warning disable CA1416
    private static bool DidConnectionFinishIntentionally(ConnectionChangeIntent intent)
    { 
        // Disconnects with any other intent never advance the rating counter.
        return intent is ConnectionChangeIntent.Tray or ConnectionChangeIntent.ManualConnection;
    }
#pragma warning restore CA1416

    /// <summary>
    /// Holds the resolved frequency and duration for one ShowConnectionRatingNotificationIfNeeded
    /// call.
    /// </summary>
    private record ConnectionRatingDisplayOptions
    {
        public required int DisplayFrequency { get; init; }
        public required TimeSpan DisplayDuration { get; init; }
    }
}
