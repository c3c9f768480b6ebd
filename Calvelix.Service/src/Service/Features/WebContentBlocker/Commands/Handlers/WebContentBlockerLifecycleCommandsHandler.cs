/*
 * Handles the web content blocker lifecycle requests sent through MediatR: initialize, start,
 * restart, stop, remote stop and shutdown cleanup. Every public Handle except the remote-stop one
 * passes its private worker to the command coordinator's Execute instead of running it directly.
 * The workers read persisted settings from the repository, map them to the model, check
 * ShouldTurnOn, then call Enable, Disable or a cleanup method on the blocker service. Outcomes are
 * chained with FluentResults OnSuccessAsync/OnFailureAsync and reported as events on the event
 * aggregator. Only the two stop handlers return a Result to their caller.
 */
using FluentResults;
using MediatR;
using NLog;
using Calvelix.API.Extensions;
using Calvelix.Messaging;
using Calvelix.Service.Features.WebContentBlocker.DataSync;
using Calvelix.Service.Features.WebContentBlocker.Errors;
using Calvelix.Service.Features.WebContentBlocker.Events;
using Calvelix.Service.Features.WebContentBlocker.Extensions;
using Calvelix.Service.Features.WebContentBlocker.Mappers;
using Calvelix.Service.Features.WebContentBlocker.Models;
using Calvelix.Service.Features.WebContentBlocker.Services;
using Calvelix.Utilities;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;

namespace Calvelix.Service.Features.WebContentBlocker.Commands.Handlers;

/// <summary>
/// One handler class serves six MediatR request types, so all lifecycle paths share the same
/// dependencies and private helpers.
/// </summary>
public class WebContentBlockerLifecycleCommandsHandler :
    IRequestHandler<StartWebContentBlockerCommand>,
    IRequestHandler<StopWebContentBlockerCommand, Result>,
    IRequestHandler<InitializeWebContentBlockerCommand>,
    IRequestHandler<RestartWebContentBlockerCommand>,
    IRequestHandler<CleanWebContentBlockerOnShutdownCommand>,
    IRequestHandler<StopWebContentBlockerOnRemotelyStoppedCommand, Result>
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Supplies the persisted settings every worker reads, and stores the device config fetched
    /// during initialization.
    /// </summary>
    private readonly IWebContentBlockerRepository _webContentBlockerRepository;
    private readonly Services.IWebContentBlocker _webContentBlocker;

    private readonly IEventAggregator _eventAggregator;
    private readonly IWebContentBlockerDataSynchronizer _webContentBlockerDataSynchronizer;

    /// <summary>
    /// Every handler in this class except the remote-stop one runs its work through this
    /// coordinator.
    /// </summary>
    private readonly IWebContentBlockerCommandCoordinator _webContentBlockerCommandCoordinator;


    public WebContentBlockerLifecycleCommandsHandler(IWebContentBlockerRepository webContentBlockerRepository,
        Services.IWebContentBlocker webContentBlocker,
        IWebContentBlockerDataSynchronizer webContentBlockerDataSynchronizer,
        IEventAggregator eventAggregator,
        IWebContentBlockerCommandCoordinator webContentBlockerCommandCoordinator
    )
    {
        _webContentBlockerRepository = webContentBlockerRepository;
        _webContentBlocker = webContentBlocker;
        _eventAggregator = eventAggregator;
        _webContentBlockerCommandCoordinator = webContentBlockerCommandCoordinator;
        _webContentBlockerDataSynchronizer = webContentBlockerDataSynchronizer;
    }

    public async Task Handle(CleanWebContentBlockerOnShutdownCommand request, CancellationToken cancellationToken)
    {
        // The shutdown worker takes no arguments, so the method group is passed directly instead
        // of a lambda.
        await _webContentBlockerCommandCoordinator.Execute(CleanWebContentBlockerOnShutdown);
    }

    public async Task Handle(InitializeWebContentBlockerCommand request, CancellationToken cancellationToken)
    {
        // The lambda captures the request and token so that Execute receives a parameterless
        // delegate.
        await _webContentBlockerCommandCoordinator.Execute(() => InitializeWebContentBlocker(request, cancellationToken));
    }

    public async Task Handle(RestartWebContentBlockerCommand request, CancellationToken token)
    {
        await _webContentBlockerCommandCoordinator.Execute(() => RestartWebContentBlocker(token));
    }

    public async Task Handle(StartWebContentBlockerCommand request, CancellationToken token)
    {
        await _webContentBlockerCommandCoordinator.Execute(() => StartWebContentBlocker(token));
    }

    public async Task<Result> Handle(StopWebContentBlockerCommand request, CancellationToken token)
    {
        // The Result produced by Execute for the stop worker is handed back to the MediatR caller.
        var result =
            await _webContentBlockerCommandCoordinator.Execute(() => StopWebContentBlocker(token));
        return result;
    }

    public async Task<Result> Handle(StopWebContentBlockerOnRemotelyStoppedCommand request,
        CancellationToken cancellationToken)
    {
        // Calls the stop worker directly, without going through the coordinator, unlike the other
        // handlers.
        return await StopWebContentBlocker(cancellationToken);
    }

    private async Task InitializeWebContentBlocker(InitializeWebContentBlockerCommand request, CancellationToken cancellationToken)
    {
        _logger.Info("Initializing web content blocker");
        // These settings come from the request, not from the fetched config, and decide whether
        // the blocker is enabled once the config step succeeds.
        var initialSettings = new WebContentBlockerSettings()
        {
            BlockedWebCategoryIds = request.BlockedWebCategoryIds,
            DeviceName = request.DeviceName,
            IsEnabled = request.IsEnabled,
            IsProtected = request.IsProtected
        };

        // Three outcomes: fetch succeeds, so the config is saved and the blocker enabled; fetch
        // fails with NotFound, so InitializeDeviceConfigSync runs and then enables; any other
        // failure publishes the settings-failure event.
        await _webContentBlockerDataSynchronizer.FetchDeviceConfig()
            .OnSuccessAsync(async config =>
            {
                // Awaited in sequence, so the config is stored before EnableOnInitialize starts.
                await _webContentBlockerRepository.SaveWebContentBlockerData(config);
                await EnableOnInitialize(initialSettings, cancellationToken);
            })
            .OnFailureAsync(async errors =>
            {
                // Only a NotFound status takes the sync-initialization path. For example, a 500
                // response goes straight to HandleInitializeSettingsFailure.
                if (errors.HasStatusCode(System.Net.HttpStatusCode.NotFound))
                {
                    await _webContentBlockerDataSynchronizer.InitializeDeviceConfigSync()
                        .OnSuccessAsync(async () => { await EnableOnInitialize(initialSettings, cancellationToken); })
                        .OnFailureAsync(async () => { await HandleInitializeSettingsFailure(cancellationToken); });
                }
                else
                {
                    await HandleInitializeSettingsFailure(cancellationToken);
                }
            });
    }

    private async Task RestartWebContentBlocker(CancellationToken token)
    {
        _logger.Info("Restarting web content blocker");

        var currentSettings = await GetCurrentSettings();
        if (!currentSettings.ShouldTurnOn())
        {
            _logger.Info("Web content blocker is disabled from settings, will not restart.");
            return;
        }

        // A restart is a disable followed by an enable with the same settings. Enable is tried
        // only if Disable succeeded, and a failure in either step goes to SendRestartErrorEvent.
        await _webContentBlocker.Disable(currentSettings, token: token)
            .OnSuccessAsync(async () =>
            {
                await _webContentBlocker.Enable(currentSettings, token: token)
                    .OnSuccessAsync(async () => { await SendRestartSuccessEvent(currentSettings, currentSettings); })
                    .OnFailureAsync(async errors => { await SendRestartErrorEvent(errors, currentSettings); });
            })
            .OnFailureAsync(async errors => { await SendRestartErrorEvent(errors, currentSettings); });
    }

    private async Task StartWebContentBlocker(CancellationToken token)
    {
        _logger.Info("Starting web content blocker");

        var currentSettings = await GetCurrentSettings();

        // Cleanup runs only when persisted settings exist. Its failure is only logged, and the
        // start still goes on.
        if (currentSettings is not null)
        {
            await (await _webContentBlocker.CleanUp())
                .OnFailureAsync(async errors => await LogError(errors, "Failed to clean up Web Content Blocker before enable."));
        }

        if (!currentSettings.ShouldTurnOn())
        {
            _logger.Info("Web content blocker is disabled from settings, will not start.");
            return;
        }

        // Only failure is reported here; a successful enable publishes no event from this method.
        await _webContentBlocker.Enable(currentSettings, token: token)
            .OnFailureAsync(async () => { await SendStartErrorEvent(); });
    }


    private async Task<Result> StopWebContentBlocker(CancellationToken token)
    {
        _logger.Info("Stopping web content blocker");
        var currentSettings = await GetCurrentSettings();

        // Settings that say off are treated as already stopped, so Ok is returned without calling
        // Disable.
        if (!currentSettings.ShouldTurnOn())
        {
            _logger.Info("Web content blocker is already stopped.");
            return Result.Ok();
        }

        // The Result from Disable is returned unchanged, so a failure reaches the caller.
        return await _webContentBlocker.Disable(currentSettings, token: token);
    }

    private async Task CleanWebContentBlockerOnShutdown()
    {
        _logger.Info("Cleaning web content blocker on shutdown");
        await _webContentBlocker.CleanUpOnShutDown();
    }

    private async Task<WebContentBlockerSettings?> GetCurrentSettings()
    {
        var configData = await _webContentBlockerRepository.GetWebContentBlockerSettings();

        // Returns null when nothing is persisted; callers pass this possibly null value on to
        // ShouldTurnOn.
        return configData is null ? null : WebContentBlockerSettingsMapper.MapToModel(configData);
    }

    private async Task HandleInitializeSettingsFailure(CancellationToken cancellationToken)
    {
        _logger.Warn("Failed to initialize Web Content Blocker.");
        // This event is separate from FailedToInitializeWebContentBlocker, which
        // EnableOnInitialize publishes when Enable itself fails.
        await _eventAggregator.PublishAsync(new FailedToInitializeWebContentBlockerSettings(), cancellationToken);
    }

    private async Task EnableOnInitialize(WebContentBlockerSettings settings, CancellationToken cancellationToken)
    {
        // When the settings are off, the method only logs, so neither the success nor the failure
        // event is published for this initialization.
        if (!settings.ShouldTurnOn())
        {
            _logger.Warn("Will not enable Web content blocker on initialize because it is disabled from settings.");
            return;
        }

        // Among the Enable calls in this class, only this one passes true as the second argument.
        await _webContentBlocker.Enable(settings, true, token: cancellationToken)
            .OnSuccessAsync(async () =>
            {
                await _eventAggregator.PublishAsync(new WebContentBlockerInitializedSuccessfully(), cancellationToken);
            })
            .OnFailureAsync(async () =>
            {
                await _eventAggregator.PublishAsync(new FailedToInitializeWebContentBlocker(), cancellationToken);
            });
    }

    private async Task SendRestartSuccessEvent(WebContentBlockerSettings newSettings,
        WebContentBlockerSettings previousSettings)
    {
        // Unlike the initialization events, no cancellation token is passed to this publish.
        await _eventAggregator.PublishAsync(new WebContentBlockerSettingsApplied
        {
            Settings = newSettings,
            PreviousSettings = previousSettings
        });
    }

    private async Task SendRestartErrorEvent(List<IError> errors, WebContentBlockerSettings currentSettings)
    {
        // Only the first error is checked. For example, [ApplyActionNotNeededError, X] publishes
        // nothing, while [X, ApplyActionNotNeededError] publishes an error event.
        if (errors.FirstOrDefault() is ApplyActionNotNeededError)
        {
            return;
        }


        // The errors are flattened with ToErrorString and sent with the settings that were being
        // applied.
        await _eventAggregator.PublishAsync(new WebContentBlockerErrorOccured
        {
            ErrorMessage = errors.ToErrorString(),
            Settings = currentSettings
        });
    }

    private async Task SendStartErrorEvent()
    {
        await _eventAggregator.PublishAsync(new WebContentBlockerStartErrorOccured());
    }

    /// <summary>
    /// Logging is synchronous, so a completed Task is returned to fit the async failure callback
    /// used in StartWebContentBlocker.
    /// </summary>
    private static Task LogError(List<IError> errors, string message)
    {
        // For example, errors "A" and "B" give the text "message .Errors: A, B".
        _logger.Error($"{message} .Errors: {string.Join(", ", errors.Select(p => p.Message))}");
        return Task.CompletedTask;
    }
}
