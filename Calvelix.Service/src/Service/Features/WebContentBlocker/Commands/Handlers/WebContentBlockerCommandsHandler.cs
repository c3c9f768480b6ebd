/*
 * Handles the web content blocker's commands: applying local or remote settings, reacting to VPN
 * state changes, starting, stopping and initializing it. Most handlers read the stored settings
 * from the repository, map them to the model and exit quietly when none are stored or, for VPN
 * changes and starts, when the blocker is disabled. Applying settings compares the stored and
 * updated enabled flags to choose one enable, reconfigure, disable or no-op action, runs it, and
 * publishes either a settings-applied or an error event. Initialization fetches the device config
 * and saves it, falls back to initializing config sync when the fetch fails with HTTP 404, and
 * ends by publishing an initialized or failed event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using FluentResults;
using MediatR;
using NLog;
using Calvelix.API.Extensions;
using Calvelix.Messaging;
using Calvelix.Service.Features.WebContentBlocker.Commands;
using Calvelix.Service.Features.WebContentBlocker.DataSync;
using Calvelix.Service.Features.WebContentBlocker.Events;
using Calvelix.Service.Features.WebContentBlocker.Mappers;
using Calvelix.Service.Features.WebContentBlocker.Models;
using Calvelix.Service.Features.WebContentBlocker.Services;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.Utilities;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;

namespace Calvelix.Service.Features.WebContentBlocker.Commands.Handlers;

/// <summary>
/// Beyond the injected services the class holds only a static logger, so handlers share nothing
/// across calls except what the repository stores.
/// </summary>
public class WebContentBlockerCommandsHandler(
    IWebContentBlockerRepository webContentBlockerRepository,
    IWebContentBlocker webContentBlocker,
    IWebContentBlockerDataSynchronizer webContentBlockerDataSynchronizer,
    IEventAggregator eventAggregator)
    : IRequestHandler<ApplyWebContentBlockerSettingsCommand>,
        IRequestHandler<ApplyRemoteWebContentBlockerSettingsCommand>,
        IRequestHandler<ApplyVpnStateChangeCommand>,
        IRequestHandler<StartWebContentBlockerCommand>,
        IRequestHandler<StopWebContentBlockerCommand>,
        IRequestHandler<InitializeWebContentBlockerCommand>
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

    public async Task Handle(ApplyRemoteWebContentBlockerSettingsCommand request, CancellationToken cancellationToken)
    {
        // Passes false, so whichever blocker action runs is asked not to save and sync with the
        // API, unlike the local command, which keeps the default of true.
        await ApplyWebContentBlockerSettings(request.Settings, false);
    }

    public async Task Handle(ApplyVpnStateChangeCommand request, CancellationToken token)
    {
        var storedSettings = await webContentBlockerRepository.GetWebContentBlockerSettings();
        // An empty repository means there is nothing configured, so the VPN change is ignored.
        var settings = storedSettings is not null ? WebContentBlockerSettingsMapper.MapToModel(storedSettings) : null;

        if (settings is null)
            return;

        if (!settings.IsEnabled)
            return;

        // Only Connected and Disconnected lead to reconfiguration; any other VPN state does
        // nothing.
        if (request.NewState == VpnState.Connected)
        {
            await webContentBlocker.ReconfigureForConnectedVpn(settings, request.Protocol);
        }
        else if (request.NewState == VpnState.Disconnected)
        {
            await webContentBlocker.ReconfigureForDisconnectedVpn(settings, request.Protocol);
        }
    }

    public async Task Handle(ApplyWebContentBlockerSettingsCommand request, CancellationToken token)
    {
        var settings = WebContentBlockerSettingsMapper.MapToModel(request);

        await ApplyWebContentBlockerSettings(settings);
    }

    public async Task Handle(InitializeWebContentBlockerCommand request, CancellationToken cancellationToken)
    {
        // Built from the request rather than the repository, so initialization applies the
        // caller's values even when a config is fetched.
        var initialSettings = new WebContentBlockerSettings
        {
            BlockedWebCategoryIds = request.BlockedWebCategoryIds,
            DeviceName = request.DeviceName,
            IsEnabled = request.IsEnabled,
            IsProtected = request.IsProtected
        };

        // The callback runs only if the fetch succeeds: the fetched config is saved first, then
        // the request's settings are applied and the success event is published.
        var getConfigResult = await webContentBlockerDataSynchronizer
            .FetchDeviceConfig()
            .OnSuccessAsync(async config =>
            {
                await webContentBlockerRepository.SaveWebContentBlockerData(config);
                await HandleInitializeSuccess(initialSettings, cancellationToken);
            });

        if (getConfigResult.IsFailed)
        {
            // A 404 is handled as the device having no config yet, so sync initialization is tried
            // instead. Its success applies the same initial settings, and its failure publishes
            // the failure event. Any other fetch error goes straight to the failure path.
            if (getConfigResult.HasHttpErrorWith(HttpStatusCode.NotFound))
            {
                await webContentBlockerDataSynchronizer
                    .InitializeDeviceConfigSync()
                    .OnSuccessAsync(() => HandleInitializeSuccess(initialSettings, cancellationToken))
                    .OnFailureAsync(() => HandleInitializeFailure(cancellationToken));
            }
            else
            {
                await HandleInitializeFailure(cancellationToken);
            }
        }
    }

    public async Task Handle(StartWebContentBlockerCommand request, CancellationToken token)
    {
        var storedSettings = await webContentBlockerRepository.GetWebContentBlockerSettings();
        var settings = storedSettings is not null ? WebContentBlockerSettingsMapper.MapToModel(storedSettings) : null;

        if (settings is null)
            return;

        if (!settings.IsEnabled)
            return;

        // False means the blocker is enabled from stored settings without saving or syncing them
        // again.
        await webContentBlocker.Enable(settings, false, token);
    }

    public async Task Handle(StopWebContentBlockerCommand request, CancellationToken token)
    {
        var settings = await webContentBlockerRepository.GetWebContentBlockerSettings();

        if (settings is not null)
        {
            // Unlike start, stop does not check IsEnabled, so any stored settings lead to a
            // Disable call.
            await webContentBlocker.Disable(
                 WebContentBlockerSettingsMapper.MapToModel(settings), false, token);
        }
    }

    private async Task HandleInitializeFailure(CancellationToken cancellationToken)
    {
        _logger.Warn("Failed to initialize Web Content Blocker.");
        await eventAggregator.PublishAsync(new FailedToInitializeWebContentBlocker(), cancellationToken);
    }

    private async Task HandleInitializeSuccess(WebContentBlockerSettings settings, CancellationToken cancellationToken)
    {
        // Runs before the initialized event is published. A failed enable is reported through the
        // error event, and the initialized event still follows.
        await ApplyInitialWebContentBlockerSettings(settings);

        await eventAggregator.PublishAsync(new WebContentBlockerInitializedSuccessfully(), cancellationToken);
    }

    private async Task ApplyInitialWebContentBlockerSettings(WebContentBlockerSettings settings)
    {
        // A disabled setting skips Enable, and no settings-applied event is published for it.
        if (!settings.IsEnabled)
        {
            _logger.Warn("Will not enable Web content blocker on initialize because it is disabled from settings.");
            return;
        }

        var applyResult = await webContentBlocker.Enable(settings);

        await HandleApplyResult(applyResult, settings);
    }

    private async Task ApplyWebContentBlockerSettings(WebContentBlockerSettings updatedSettings, bool shouldSaveAndSYncWithApi = true)
    {
        var storedSettings = await webContentBlockerRepository.GetWebContentBlockerSettings();

        var settings = storedSettings is not null ? WebContentBlockerSettingsMapper.MapToModel(storedSettings) : null;

        if (settings is null)
            return;

        // When the stored and updated settings compare equal, no action runs and no event is
        // published.
        if (settings.Equals(updatedSettings))
            return;

        // Each getter matches one combination of the stored and updated IsEnabled flags. For
        // example, stored false and updated true gives Enable; both true gives Reconfigure; stored
        // true and updated false gives Disable; both false gives the no-op sync.
        var actionToExecute =
            GetEnableAction(settings, updatedSettings, shouldSaveAndSYncWithApi) ??
            GetReconfigureAction(settings, updatedSettings, shouldSaveAndSYncWithApi) ??
            GetDisableAction(settings, updatedSettings, shouldSaveAndSYncWithApi) ??
            GetSyncAction(settings, updatedSettings, shouldSaveAndSYncWithApi);

        if (actionToExecute is null)
            return;

        // The chosen action is only a delegate until this point, so no blocker call happens while
        // it is being selected.
        var applyResult = await actionToExecute();

        await HandleApplyResult(applyResult, updatedSettings);
    }

    private Func<Task<Result>>? GetEnableAction(WebContentBlockerSettings initialState, WebContentBlockerSettings updatedSettings, bool shouldSaveAndSyncWithApi)
    {
        if (!updatedSettings.IsEnabled || initialState.IsEnabled)
            return null;

        return () => webContentBlocker.Enable(updatedSettings, shouldSaveAndSyncWithApi);
    }

    private Func<Task<Result>>? GetReconfigureAction(WebContentBlockerSettings initialState, WebContentBlockerSettings updatedSettings, bool shouldSaveAndSyncWithApi)
    {
        if (!updatedSettings.IsEnabled || !initialState.IsEnabled)
            return null;

        return () => webContentBlocker.Reconfigure(updatedSettings, shouldSaveAndSyncWithApi);
    }

    private Func<Task<Result>>? GetDisableAction(WebContentBlockerSettings initialState, WebContentBlockerSettings updatedSettings, bool shouldSaveAndSYncWithApi)
    {
        if (updatedSettings.IsEnabled || !initialState.IsEnabled)
            return null;

        return () => webContentBlocker.Disable(updatedSettings, shouldSaveAndSYncWithApi);
    }

    private static Func<Task<Result>>? GetSyncAction(WebContentBlockerSettings initialState, WebContentBlockerSettings updatedSettings, bool shouldSaveAndSYncWithApi)
    {
        if (updatedSettings.IsEnabled || initialState.IsEnabled)
            return null;

        // No blocker call is made, but the Ok result still lets HandleApplyResult publish the
        // settings-applied event with the updated settings.
        return () => Task.FromResult(Result.Ok());
    }

    private async Task HandleApplyResult(Result applyResult, WebContentBlockerSettings updatedSettings)
    {
        // Success publishes the applied event with the settings passed in; failure publishes the
        // error event with the result's error list.
        await applyResult
            .OnSuccessAsync(async () => await SendSuccessEvent(updatedSettings))
            .OnFailureAsync(async errors => await SendErrorEvent(errors));
    }

    private async Task SendSuccessEvent(WebContentBlockerSettings settings)
    {
        // Unlike the initialization events, no cancellation token is passed to this publish.
        await eventAggregator.PublishAsync(new WebContentBlockerSettingsApplied { Settings = settings });
    }

    private async Task SendErrorEvent(List<IError> errors)
    {
        // ErrorCode is always 1 here, and the message is built with ToErrorString from the full
        // error list.
        await eventAggregator.PublishAsync(new WebContentBlockerErrorOccured
        {
            ErrorCode = 1,
            ErrorMessage = errors.ToErrorString()
        });
    }
}
