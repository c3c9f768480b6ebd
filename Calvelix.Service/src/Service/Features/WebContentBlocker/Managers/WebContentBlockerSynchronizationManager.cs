/*
 * Decides when web content blocker data is pulled from the remote side, reacting to published
 * events instead of being called directly. Login (when the feature is on) and service start (when
 * a user is logged in) launch a full one-off sync in the background, then schedule a repeating
 * device-config sync at the configured interval. Successful initialization schedules only the
 * repeating part. Logout, the feature being turned off and deletion of the remote config stop the
 * one shared scheduler, whose time until next elapse is also how the class tells whether sync is
 * running.
 */
using FluentResults;
using MediatR;
using NLog;
using Calvelix.Messaging;
using Calvelix.Service.Features.Authentication.Events;
using Calvelix.Service.Features.Authentication.Queries;
using Calvelix.Service.Features.WebContentBlocker.Commands;
using Calvelix.Service.Features.WebContentBlocker.DataSync;
using Calvelix.Service.Features.WebContentBlocker.Events;
using Calvelix.Service.Features.WebContentBlocker.Observers;
using Calvelix.Service.Features.WebContentBlocker.Options;
using Calvelix.Utilities;
using Calvelix.Utilities.Scheduling;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;

namespace Calvelix.Service.Features.WebContentBlocker.Managers;

public class WebContentBlockerSynchronizationManager : IHandle<WebContentBlockerLaunchedOnServiceStart>, IHandle<WebContentBlockerInitializedSuccessfully>,
    IHandle<UserLoggedIn>, IHandle<UserLoggedOut>, IHandle<WebContentBlockerRemoteConfigDeleted>, IHandle<WebContentBlockerFeatureAvailabilityChanged>
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
    private readonly IWebContentBlockerDataSynchronizer _dataSynchronizer;
    private readonly IWebContentBlockerSettingsSynchronizer _dataSettingsSynchronizer;
    private readonly IWebContentBlockerRepository _webContentBlockerRepository;
    private readonly IWebContentBlockerFeatureObserver _wcbFeatureObserver;
    private readonly IEventAggregator _eventAggregator;
    private readonly WebContentBlockerOptions _options;
    private readonly IScheduler _scheduler;
    private readonly IMediator _mediator;

    public WebContentBlockerSynchronizationManager(
        IWebContentBlockerDataSynchronizer dataSynchronizer,
        IScheduler scheduler,
        WebContentBlockerOptions options,
        IMediator mediator,
        IEventAggregator eventAggregator,
        IWebContentBlockerRepository webContentBlockerRepository,
        IWebContentBlockerFeatureObserver wcbFeatureObserver,
        IWebContentBlockerSettingsSynchronizer dataSettingsSynchronizer
    )
    {
        _dataSynchronizer = dataSynchronizer;
        _scheduler = scheduler;
        _options = options;
        _mediator = mediator;
        _webContentBlockerRepository = webContentBlockerRepository;
        _eventAggregator = eventAggregator;
        _webContentBlockerRepository = webContentBlockerRepository;
        _wcbFeatureObserver = wcbFeatureObserver;
        _dataSettingsSynchronizer = dataSettingsSynchronizer;
        eventAggregator.Subscribe(this, true);
    }

    public async Task HandleAsync(UserLoggedIn message, CancellationToken cancellationToken)
    {
        // The feature check comes first so a login while the feature is off starts nothing; the
        // service-start path below does not repeat this check.
        bool isWebContentBlockerFeatureEnabled = await _wcbFeatureObserver.IsWebContentBlockerFeatureEnabled();
        if (!isWebContentBlockerFeatureEnabled)
        {
            return;
        }
        _logger.Info("Starting web content blocker synchronization on user login");
        // The full sync is not awaited, so the periodic schedule is set up while categories,
        // device name and config are still being fetched.
        SyncWholeWebContentBlockerData().Forget();
        _scheduler.ExecuteRepeatedly(_options.DataSyncInterval, async _ => { await SyncDataPeriodically(); });
    }

    public Task HandleAsync(UserLoggedOut message, CancellationToken cancellationToken)
    {
        // Stopping is skipped when the scheduler reports no time left until its next run, which is
        // how this class tells that no sync was started.
        if (IsSynchronizationRunning())
        {
            _logger.Info("Stopping web content blocker synchronization on user logout");
            _scheduler.Stop();
        }

        return Task.CompletedTask;
    }
    
    public Task HandleAsync(WebContentBlockerFeatureAvailabilityChanged message, CancellationToken cancellationToken)
    {
        // Only a change to disabled acts here; re-enabling does not restart sync, which next
        // starts on login, service start or initialization.
        if(!message.IsEnabled && IsSynchronizationRunning())
        {
            _logger.Info("Stopping web content blocker synchronization on feature disabled");
            _scheduler.Stop();
        }
        return Task.CompletedTask;
    }

    public Task HandleAsync(WebContentBlockerInitializedSuccessfully message, CancellationToken cancellationToken)
    {
        _logger.Info("Starting web content blocker synchronization after initialization");
        // After initialization only the periodic device-config sync is scheduled; no full sync of
        // categories and device name is run here.
        _scheduler.ExecuteRepeatedly(_options.DataSyncInterval, async _ => { await SyncDataPeriodically(); });
        return Task.CompletedTask;
    }

    public async Task HandleAsync(WebContentBlockerLaunchedOnServiceStart message, CancellationToken cancellationToken)
    {
        await StartDataSyncAfterWebContentBlockerStart(cancellationToken);
    }

    public Task HandleAsync(WebContentBlockerRemoteConfigDeleted message, CancellationToken cancellationToken)
    {
        _logger.Info("Stopping web content blocker synchronization on remote config delete");
        _scheduler.Stop();
        return Task.CompletedTask;
    }

    private async Task StartDataSyncAfterWebContentBlockerStart(CancellationToken cancellationToken)
    {
        // On service start, sync begins only for a logged-in user; otherwise it waits for the
        // login event.
        var userLoggedIn = await _mediator.Send(new UserLoggedInQuery(), cancellationToken);
        if (userLoggedIn)
        {
            _logger.Info("Starting web content blocker synchronization on service start");
            SyncWholeWebContentBlockerData().Forget();
            _scheduler.ExecuteRepeatedly(_options.DataSyncInterval, async _ => { await SyncDataPeriodically(); });
        }
    }

    private bool IsSynchronizationRunning()
    {
        // For example, a scheduler whose next run is 30 seconds away counts as running, while a
        // zero or negative span counts as stopped.
        return _scheduler.GetTimeUntilNextElapse() > TimeSpan.Zero;
    }

    private async Task SyncDataPeriodically()
    {
        _logger.Info("Starting periodic web content blocker device config sync");
        await SyncDeviceConfig();
    }

    private async Task SyncWholeWebContentBlockerData()
    {
        // The three steps run one after another, each awaited before the next, with the device
        // config applied last.
        await SyncWebBlockerCategories();
        await SyncUserDeviceName();
        await SyncDeviceConfig();
    }

    private async Task SyncDeviceConfig()
    {
        // OnSuccessAsync sends the apply command only when the synchronizer's result succeeded,
        // passing the fetched settings; a failed result skips the apply and the returned result is
        // discarded.
        await _dataSettingsSynchronizer.SyncDeviceConfig().OnSuccessAsync(settings => _mediator.Send(new ApplyRemoteWebContentBlockerSettingsCommand
        {
            Settings = settings
        }));
    }

    private async Task SyncUserDeviceName()
    {
        await _dataSynchronizer.SyncUserDeviceName();
    }

    private async Task SyncWebBlockerCategories()
    {
        await _dataSynchronizer.SyncWebBlockerCategories();
    }
}
