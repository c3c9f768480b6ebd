/*
 * Applies web content blocker settings from three sources: a local settings command, a remote
 * settings command, or a device-config sync that produces remote settings. Each is run through the
 * command coordinator. Every path loads the stored settings and stops with a warning when there
 * are none. It then compares the new settings with the stored ones and picks one of four actions
 * from two facts: whether the new settings turn the blocker on, and whether it is already enabled.
 * The resulting Result becomes events: a success event carrying the new and previous settings, or
 * failure events. On the local path, HTTP status codes are mapped to two-factor, invalid-code and
 * deletion events.
 */
using FluentResults;
using MediatR;
using NLog;
using Calvelix.API.Errors;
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
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.Service.Features.WebContentBlocker.Commands.Handlers;

/// <summary>
/// One class handles all three MediatR request types so they share the same load, decide, apply and
/// report pipeline below.
/// </summary>
public class WebContentBlockerApplyCommandsHandler : IRequestHandler<ApplyWebContentBlockerSettingsCommand>, IRequestHandler<ApplyRemoteWebContentBlockerSettingsCommand>, IRequestHandler<SyncWebContentBlockerSettingCommand>
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
    private readonly IWebContentBlockerRepository _webContentBlockerRepository;
    /// <summary>
    /// Each Handle passes its work to Execute as a lambda, so nothing is read or applied until the
    /// coordinator invokes it.
    /// </summary>
    private readonly IWebContentBlockerCommandCoordinator _webContentBlockerCommandCoordinator;
    private readonly IWebContentBlocker _webContentBlocker;
    private readonly IEventAggregator _eventAggregator;
    /// <summary>
    /// Used to push settings to the API while the blocker stays disabled, and to re-fetch the
    /// device config after a conflict or locked response.
    /// </summary>
    private readonly IWebContentBlockerDataSynchronizer _webContentBlockerDataSynchronizer;
    /// <summary>
    /// Only the sync command uses this, to obtain the remote settings it then applies.
    /// </summary>
    private readonly IWebContentBlockerSettingsSynchronizer _webContentBlockerSettingsSynchronizer;

    public WebContentBlockerApplyCommandsHandler(
        IWebContentBlockerRepository webContentBlockerRepository, 
        IWebContentBlocker webContentBlocker, 
        IWebContentBlockerDataSynchronizer webContentBlockerDataSynchronizer, 
        IEventAggregator eventAggregator,
        IWebContentBlockerCommandCoordinator webContentBlockerCommandCoordinator,
        IWebContentBlockerSettingsSynchronizer webContentBlockerSettingsSynchronizer)
    {
        _webContentBlockerRepository = webContentBlockerRepository;
        _webContentBlocker = webContentBlocker;
        _eventAggregator = eventAggregator;
        _webContentBlockerCommandCoordinator = webContentBlockerCommandCoordinator;
        _webContentBlockerSettingsSynchronizer = webContentBlockerSettingsSynchronizer;
        _webContentBlockerDataSynchronizer = webContentBlockerDataSynchronizer;
    }

    public async Task Handle(ApplyRemoteWebContentBlockerSettingsCommand request, CancellationToken cancellationToken)
    {
        await _webContentBlockerCommandCoordinator.Execute(()
            => ApplyRemoteWebContentBlockerSettings(request, cancellationToken));
    }

    public async Task Handle(ApplyWebContentBlockerSettingsCommand request, CancellationToken token)
    {
        await _webContentBlockerCommandCoordinator.Execute(() 
            => ApplyWebContentBlockerSettings(request, token));
    }

    public async Task Handle(SyncWebContentBlockerSettingCommand request, CancellationToken cancellationToken)
    {
        await _webContentBlockerCommandCoordinator.Execute(() 
            => SyncWebContentBlockerSetting(cancellationToken));
    }

    /// <summary>
    /// A failed SyncDeviceConfig is dropped here: no apply is attempted and no event is published.
    /// Only a successful result continues into the same remote apply used by the remote command.
    /// </summary>
    private async Task SyncWebContentBlockerSetting(CancellationToken cancellationToken)
    {
        await _webContentBlockerSettingsSynchronizer.SyncDeviceConfig().OnSuccessAsync(async (settings) =>
            {
                await ApplyRemoteWebContentBlockerSettings(settings, cancellationToken);
            });
    }

    private async Task ApplyRemoteWebContentBlockerSettings(ApplyRemoteWebContentBlockerSettingsCommand request, CancellationToken cancellationToken)
    {
        await ApplyRemoteWebContentBlockerSettings(request.Settings, cancellationToken);
    }

    /// <summary>
    /// Remote path: shouldSyncWithApi is false and the code keeps its empty default. So the blocker
    /// calls are told not to sync, and the stays-disabled case only saves locally.
    /// </summary>
    private async Task ApplyRemoteWebContentBlockerSettings(WebContentBlockerSettings updatedSettings, CancellationToken cancellationToken)
    {
        _logger.Info("Applying remote web content blocker settings");

        var currentSettings = await GetCurrentSettings();

        if (currentSettings is null)
        {
            _logger.Warn("Local settings not found, will not apply remote web content blocker settings.");
            return;
        }

        // IsEnabled is read at this moment, after the stored settings were loaded, and drives
        // which action is chosen.
        var applyResult = await ApplyWebContentBlockerSettings(_webContentBlocker.IsEnabled, updatedSettings, currentSettings, shouldSyncWithApi: false, cancellationToken: cancellationToken);

        await HandleApplyRemoteSettings(applyResult, updatedSettings, currentSettings);
    }

    private async Task ApplyWebContentBlockerSettings(ApplyWebContentBlockerSettingsCommand request, CancellationToken token)
    {
        _logger.Info("Applying web content blocker settings");

        // The request is mapped before the stored settings are checked, so the mapping runs even
        // when the method then returns early.
        var updatedSettings = WebContentBlockerSettingsMapper.MapToModel(request);
        var currentSettings = await GetCurrentSettings();

        if (currentSettings is null)
        {
            _logger.Warn("Local settings not found, will not apply web content blocker settings.");
            return;
        }

        // request.Code is used twice: it is sent with the API call, and later it decides how a
        // Locked response is reported.
        var applyResult = await ApplyWebContentBlockerSettings(_webContentBlocker.IsEnabled, updatedSettings, currentSettings, shouldSyncWithApi: true, request.Code, token);
        await HandleApplyResult(applyResult, updatedSettings, currentSettings, request.Code);
    }

    private async Task<WebContentBlockerSettings?> GetCurrentSettings()
    {
        var currentSettings = await _webContentBlockerRepository.GetWebContentBlockerSettings();

        // A null from the repository stays null, and both callers treat that as a reason to stop
        // without applying or publishing anything.
        return currentSettings is null ? null : WebContentBlockerSettingsMapper.MapToModel(currentSettings);
    }

    private async Task<Result> ApplyWebContentBlockerSettings(bool isEnabled, WebContentBlockerSettings updatedSettings, WebContentBlockerSettings currentSettings, bool shouldSyncWithApi, string code = "", CancellationToken cancellationToken = default)
    {
        // Unchanged settings fail with ApplyActionNotNeededError instead of succeeding, so no
        // success event is sent. Both failure handlers publish nothing when this error comes
        // first.
        if (currentSettings.Equals(updatedSettings))
        {
            return Result.Fail(new ApplyActionNotNeededError());
        }

        // Each getter returns null unless its case matches, so the ?? chain yields the first
        // match. ShouldTurnOn true and disabled gives Enable; true and enabled gives Reconfigure;
        // false and enabled gives Disable; false and disabled gives the save-only action.
        // Returning lambdas means the chosen action starts only when awaited below.
        var applyAction = GetEnableAction(isEnabled, updatedSettings, shouldSyncWithApi, code, cancellationToken) 
            ?? GetReconfigureAction(isEnabled, updatedSettings, shouldSyncWithApi, code, cancellationToken)
            ?? GetDisableAction(isEnabled, updatedSettings, shouldSyncWithApi, code, cancellationToken)
            ?? GetSyncAction(isEnabled, updatedSettings, shouldSyncWithApi, code, cancellationToken);

        return applyAction is null
            ? Result.Fail(new ApplyActionNotNeededError())
            : await applyAction();
    }

    private Func<Task<Result>>? GetEnableAction(bool isEnabled, WebContentBlockerSettings updatedSettings, bool shouldSyncWithApi, string code, CancellationToken cancellationToken)
    {
        // Enable applies only when moving from off to on. An already enabled blocker falls through
        // to Reconfigure.
        if (!updatedSettings.ShouldTurnOn() || isEnabled)
            return null;

        return () => _webContentBlocker.Enable(updatedSettings, shouldSyncWithApi, code, cancellationToken);
    }

    private Func<Task<Result>>? GetReconfigureAction(bool isEnabled, WebContentBlockerSettings updatedSettings, bool shouldSyncWithApi, string code, CancellationToken cancellationToken)
    {
        if (!(updatedSettings.ShouldTurnOn() && isEnabled))
            return null;

        return () => _webContentBlocker.Reconfigure(updatedSettings, shouldSyncWithApi, code, cancellationToken);
    }

    private Func<Task<Result>>? GetDisableAction(bool isEnabled, WebContentBlockerSettings updatedSettings, bool shouldSyncWithApi, string code, CancellationToken cancellationToken)
    {
        // Disable applies only when the new settings turn the blocker off while it is currently
        // enabled.
        if (!(!updatedSettings.ShouldTurnOn() && isEnabled))
            return null;

        return () => _webContentBlocker.Disable(updatedSettings, shouldSyncWithApi, code, cancellationToken);
    }

    private Func<Task<Result>>? GetSyncAction(bool isEnabled, WebContentBlockerSettings updatedSettings, bool shouldSyncWithApi, string code, CancellationToken cancellationToken)
    {
        // This covers only the case where the blocker is off and stays off, so the blocker itself
        // is not called. The settings just need storing.
        if (updatedSettings.ShouldTurnOn() || isEnabled)
            return null;

        // Local changes go to the API first. Remote changes came from the API, so they are only
        // saved locally.
        return shouldSyncWithApi
            ? () => SyncToApiAndSaveWhenDisabled(updatedSettings, code)
            : () => SaveFromApiWhenDisabled(updatedSettings);
    }

    private async Task<Result> SyncToApiAndSaveWhenDisabled(WebContentBlockerSettings settings, string code)
    {
        _logger.Info("Syncing web content blocker settings with API when state is disabled");

        // The local save runs only after the API accepts the data. On an API failure that Result
        // is returned as is and nothing is stored.
        return await _webContentBlockerDataSynchronizer.SendUpdatedDeviceData(settings, code).OnSuccessAsync(async () =>
        {
            await _webContentBlockerRepository.SaveWebContentBlockerSettings(WebContentBlockerSettingsMapper.MapToData(settings));
        });
    }

    private async Task<Result> SaveFromApiWhenDisabled(WebContentBlockerSettings updatedSettings)
    {
        _logger.Info("Saving web content blocker settings when state is disabled");

        // Result.Try turns an exception thrown by the repository into a failed Result, so the
        // caller reports it as a failure instead of the exception propagating.
        return await Result.Try(async Task () =>
        {
            await _webContentBlockerRepository.SaveWebContentBlockerSettings(WebContentBlockerSettingsMapper.MapToData(updatedSettings));
        });
    }

    private async Task HandleApplyRemoteSettings(Result applyResult, WebContentBlockerSettings updatedSettings, WebContentBlockerSettings currentSettings)
    {
        // Remote results are not mapped by HTTP status: any failure other than
        // ApplyActionNotNeededError becomes one generic remote failure event.
        await applyResult
            .OnSuccessAsync(async () =>
            {
                await SendSuccessEvent(updatedSettings, currentSettings);
            })
            .OnFailureAsync(async (errors) =>
            {
                await HandleApplyRemoteSettingsFailure(errors, currentSettings);
            });
    }

    private async Task HandleApplyRemoteSettingsFailure(List<IError> errors, WebContentBlockerSettings currentSettings)
    {
        if (errors.FirstOrDefault() is ApplyActionNotNeededError)
        {
            return;
        }

        // The event carries the settings as they were before the attempt, not the rejected remote
        // ones.
        await _eventAggregator.PublishAsync(new WebContentBlockerRemoteSettingsApplyFailed
        {
            ErrorMessage = errors.ToErrorString(),
            Settings = currentSettings
        });
    }

    private async Task HandleApplyResult(Result applyResult, WebContentBlockerSettings updatedSettings, WebContentBlockerSettings currentSettings, string code)
    {
        await applyResult
            .OnSuccessAsync(async () =>
            {
                await SendSuccessEvent(updatedSettings, currentSettings);
            })
            .OnFailureAsync(async (errors) =>
            {
                await HandleApplyErrors(currentSettings, errors, code);
            });
    }

    private async Task HandleApplyErrors(WebContentBlockerSettings currentSettings, List<IError> errors, string? code)
    {
        // The status comes from the first HTTP error in the list. It is null when there is none,
        // and that case falls to the default branch.
        var errorCode = errors.FirstOrDefaultHttpError()?.StatusCode;

        switch (errorCode)
        {
            // A conflict is handled like a locked response without a code: the device protection
            // flag is refreshed before the error is reported.
            case HttpStatusCode.Conflict:
                await HandleUnexpectedTwoFactorAuthenticationError(currentSettings, errors);
                break;
            // Locked with a code means the supplied two-factor code was rejected, so only the
            // invalid-code event is published and no error event.
            case HttpStatusCode.Locked when !string.IsNullOrEmpty(code):
                await NotifyCodeInvalid();
                break;
            // Locked without a code means protection was required but nothing was sent, so it gets
            // the same refresh and report as a conflict.
            case HttpStatusCode.Locked when string.IsNullOrEmpty(code):
                await HandleUnexpectedTwoFactorAuthenticationError(currentSettings, errors);
                break;
            // NotFound publishes only the remote-config-deleted event, not a general error event.
            case HttpStatusCode.NotFound:
                await NotifyRemoteConfigDelete();
                break;
            // Covers every other status and a null status. SendErrorEvent still drops
            // ApplyActionNotNeededError here.
            default:
                await SendErrorEvent(errors, currentSettings);
                break;
        }
    }

    /// <summary>
    /// On a successful fetch, the server's IsProtected is stored and the original errors are
    /// reported with settings that reflect it. If the fetch fails, the fetch's own errors are
    /// reported with the unchanged settings, and the original errors are not published.
    /// </summary>
    private async Task HandleUnexpectedTwoFactorAuthenticationError(WebContentBlockerSettings currentSettings, List<IError> errors)
    {
        await _webContentBlockerDataSynchronizer
             .FetchDeviceConfig()
            .OnSuccessAsync(async (config) =>
            {
                await _webContentBlockerRepository.SaveWebContentBlockerDeviceProtectionSetting(config.IsProtected);

                // The with-expression makes a copy that differs only in IsProtected, so
                // currentSettings itself is left as loaded.
                var previousSettings = currentSettings with { IsProtected = config.IsProtected };

                await SendErrorEvent(errors, previousSettings);
            })
            .OnFailureAsync(async (errors2) =>
            {
                await SendErrorEvent(errors2, currentSettings);
            });
    }

    private async Task SendSuccessEvent(WebContentBlockerSettings newSettings, WebContentBlockerSettings? previousSettings)
    {
        await _eventAggregator.PublishAsync(new WebContentBlockerSettingsApplied
        {
            Settings = newSettings,
            PreviousSettings = previousSettings
        });
    }

    private async Task SendErrorEvent(List<IError> errors, WebContentBlockerSettings? currentSettings)
    {
        // A not-needed result is not an error to listeners. It reaches this method through the
        // local default branch, and skipping it keeps unchanged settings from raising an error
        // event.
        if (errors.FirstOrDefault() is ApplyActionNotNeededError)
        {
            return;
        }

        await _eventAggregator.PublishAsync(new WebContentBlockerErrorOccured
        {
            ErrorMessage = errors.ToErrorString(),
            Settings = currentSettings
        });
    }

    private async Task NotifyRemoteConfigDelete()
    {
        // The event carries no data, only the fact that the server reported the config as not
        // found.
        await _eventAggregator.PublishAsync(new WebContentBlockerRemoteConfigDeleted());
    }

    private async Task NotifyCodeInvalid()
    {
        await _eventAggregator.PublishAsync(new TwoFactorAuthenticationInvalidCode());
    }
}
