/*
 * Runs each web content blocker operation as a workflow: it picks steps from the step factory in a
 * fixed order, builds the matching context from the context factory, and runs the steps with that
 * context. Failures come back as a failed FluentResults `Result` instead of an exception. Each
 * failure is logged and sent to analytics with the method name. On success, `Enable` and `Disable`
 * update the in-memory `IsEnabled` flag and publish a change event. That flag decides whether
 * `ReconfigureForConnectedVpn` does anything.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using FluentResults;
using NLog;
using Calvelix.API.Errors;
using Calvelix.Messaging;
using Calvelix.Service.Features.WebContentBlocker.Events;
using Calvelix.Service.Features.WebContentBlocker.Exceptions;
using Calvelix.Service.Features.WebContentBlocker.Factories;
using Calvelix.Service.Features.WebContentBlocker.Models;
using Calvelix.Service.Features.WebContentBlocker.Providers;
using Calvelix.Service.Features.WebContentBlocker.Workflows.ApplySettingsWorkflows;
using Calvelix.Service.Features.WebContentBlocker.Workflows.Common;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.Utilities.Windows.Analytics;
using Calvelix.Utilities.Workflow;

namespace Calvelix.Service.Features.WebContentBlocker.Services;

public class WebContentBlocker : IWebContentBlocker
{   
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
    
    private readonly IWebContentBlockerWorkflowStepFactory _workflowStepFactory;
    private readonly IVpnConnectionStateProvider _connectionStateProvider;
    private readonly IWebContentBlockerContextFactory _webContentBlockerContextFactory;
    private readonly IAnalyticsLogger _analyticsLogger;
    private readonly IEventAggregator _eventAggregator;

    public WebContentBlocker(IWebContentBlockerWorkflowStepFactory workflowStepFactory,
        IVpnConnectionStateProvider connectionStateProvider,
        IWebContentBlockerContextFactory webContentBlockerContextFactory, IAnalyticsLogger analyticsLogger,
        IEventAggregator eventAggregator)
    {
        _workflowStepFactory = workflowStepFactory;
        _connectionStateProvider = connectionStateProvider;
        _webContentBlockerContextFactory = webContentBlockerContextFactory;
        _analyticsLogger = analyticsLogger;
        _eventAggregator = eventAggregator;
    }

    /// <summary>
    /// Starts false for each instance and changes only after a successful `Enable` or `Disable`;
    /// nothing in this class loads it from the saved settings.
    /// </summary>
    public bool IsEnabled { get; private set; }

    /// <summary>
    /// The settings are sent to the API only when shouldSyncWithApi is set; the context is built
    /// from settings, the current VPN state and code.
    /// </summary>
    public async Task<Result> Enable(WebContentBlockerSettings settings, bool shouldSyncWithApi, string code = "", CancellationToken token = default)
    {
        // Step order matters: the local DNS listener runs and resolves before the adapters are
        // pointed at it, and leak protection lets the listener through only after that.
        var builder = new ReversibleWorkflowBuilder<ApplySettingsContext>()
            .AddStep(_workflowStepFactory.CreateDisableIPv6Step())
            .AddStep(_workflowStepFactory.CreateStartLocalDnsListenerStep())
            .AddStep(_workflowStepFactory.CreateCheckDnsResolutionStep())
            .AddStep(_workflowStepFactory.CreateUpdateNetworkAdapterStep())
            .AddStep(_workflowStepFactory.CreateReconfigureLeakProtectionStep())
            .AddStep(_workflowStepFactory.CreateSaveWebContentBlockerSettingsToDbStep());
        // The API step is appended after the database save, so it is always the last step and runs
        // only once the settings have been stored locally.
        if (shouldSyncWithApi)
        {
            builder.AddStep(_workflowStepFactory.CreateSendSettingsToApiStep());
        }

        var workflow = builder.Build();
        
        // This call is outside `Result.Try`, so an exception from it reaches the caller as an
        // exception rather than as a failed `Result`.
        var connectionState = await _connectionStateProvider.GetVpnConnectionState();

        // Any exception thrown while building the context or running a step is caught here;
        // `HandleException` turns it into the error of the returned failed `Result`.
        var result = await Result.Try(async Task () =>
        {
            var context = _webContentBlockerContextFactory.CreateContextToEnable(settings, connectionState, code);
            await workflow.Run(context, token);
        }, a => HandleException(a, nameof(Enable)));

        // The returned task is discarded, but `UpdateStateToEnable` sets `IsEnabled` before its
        // first await, so the flag is already true when `Enable` returns; only the event
        // publication is not waited for.
        if (result.IsSuccess)
            _ = UpdateStateToEnable();

        return result;
    }
    
    public async Task<Result> ReconfigureForConnectedVpn(WebContentBlockerSettings settings, VpnProtocol protocol, CancellationToken token = default)
    {
        // For example, before any successful `Enable`, or after a successful `Disable`, this
        // returns `Ok` without building or running any step.
        if (!IsEnabled)
        {
            _logger.Info("Web content blocker is disabled, skipping reconfigure operation.");
            return Result.Ok();
        }
        
        _logger.Info("Reconfiguring web content blocker for connected VPN");

        var workflow = new ReversibleWorkflowBuilder<ReconfigureForConnectedVpnContext>()
            .AddStep<ILeakProtectionReconfigurationSettings>(_workflowStepFactory.CreateReconfigureLeakProtectionStep())
            .AddStep<IUpdateDnsResolverSettings>(_workflowStepFactory.CreateUpdateDnsResolverStep())
            .AddStep<IUpdateNetworkAdapterConfiguration>(_workflowStepFactory.CreateUpdateNetworkAdapterStep())
            .Build();

        return await Result.Try(async Task () =>
        {
            // The context factory is awaited inside `Result.Try`, so a failure while building the
            // context is reported the same way as a failing step.
            var context = await _webContentBlockerContextFactory.CreateContextToReconfigureForConnectedVpn(settings, protocol);
            await workflow.Run(context, token);
            
            _logger.Info("End Reconfiguring Web Content Blocker for Connected vpn.");
        }, a => HandleException(a, nameof(ReconfigureForConnectedVpn)));
    }

    /// <summary>
    /// Like Enable, the settings are sent to the API only when shouldSyncWithApi is set.
    /// </summary>
    public async Task<Result> Disable(WebContentBlockerSettings settings, bool shouldSyncWithApi, string code = "", CancellationToken token = default)
    {
        var builder = new ReversibleWorkflowBuilder<DisableSettingsContext>()
            .AddStep(_workflowStepFactory.CreateRestoreNetworkAdapterStep())
            .AddStep(_workflowStepFactory.CreateStopLocalDnsProxyStep())
            .AddStep(_workflowStepFactory.CreateReconfigureLeakProtectionStep())
            .AddStep(_workflowStepFactory.CreateEnableIPv6Step())
            .AddStep(_workflowStepFactory.CreateSaveWebContentBlockerSettingsToDbStep());
        if (shouldSyncWithApi)
        {
            builder.AddStep(_workflowStepFactory.CreateSendSettingsToApiStep());
        }

        var workflow = builder.Build();

        // As in `Enable`, this read is outside `Result.Try` and its exceptions are not converted
        // into a failed `Result`.
        var connectionState = await _connectionStateProvider.GetVpnConnectionState();

        var result = await Result.Try(async Task () =>
        {
            var context = await _webContentBlockerContextFactory.CreateContextToDisable(settings, connectionState, code);
            await workflow.Run(context, token);
        }, a => HandleException(a, nameof(Disable)));

        // A failed disable leaves `IsEnabled` as it was, so a later `ReconfigureForConnectedVpn`
        // still treats the blocker as enabled.
        if (result.IsSuccess)
            _ = UpdateStateToDisable();

        return result;
    }

    /// <summary>
    /// Unlike `ReconfigureForConnectedVpn`, this method does not check `IsEnabled`; the workflow
    /// runs on every call.
    /// </summary>
    public async Task<Result> ReconfigureForDisconnectedVpn(WebContentBlockerSettings settings, VpnProtocol protocol, CancellationToken token = default)
    {
        // The adapters are restored first. IPv6 is disabled and the resolver updated before the
        // adapters are pointed again, and profiles are synchronized last.
        var workflow = new ReversibleWorkflowBuilder<ReconfigureForDisconnectedVpnContext>()
            .AddStep(_workflowStepFactory.CreateRestoreNetworkAdapterStep())
            .AddStep(_workflowStepFactory.CreateDisableIPv6Step())
            .AddStep(_workflowStepFactory.CreateUpdateDnsResolverStep())
            .AddStep(_workflowStepFactory.CreateUpdateNetworkAdapterStep())
            .AddStep(_workflowStepFactory.CreateSynchronizeNetworkAdapterProfilesStep())
            .Build();

        return await Result.Try(async Task () =>
        {
            var context = await _webContentBlockerContextFactory.CreateContextToReconfigureForDisconnectedVpn(settings, protocol);
            await workflow.Run(context, token);
            
            _logger.Info("End Reconfiguring Web Content Blocker for Disconnected vpn.");
        }, a => HandleException(a, nameof(ReconfigureForDisconnectedVpn)));
    }
    
    public async Task<Result> Reconfigure(WebContentBlockerSettings settings, bool shouldSyncWithApi, string code = "", CancellationToken token = default)
    {
        // The new blocked categories take effect before the settings are stored, and are sent to
        // the API only when shouldSyncWithApi is set.
        var builder = new ReversibleWorkflowBuilder<ReconfigureSettingsContext>()
            .AddStep(_workflowStepFactory.CreateUpdateBlockedCategoriesStep())
            .AddStep(_workflowStepFactory.CreateSaveWebContentBlockerSettingsToDbStep());
        if (shouldSyncWithApi)
        {
            builder.AddStep(_workflowStepFactory.CreateSendSettingsToApiStep());
        }

        var workflow = builder.Build();

        // No state update or event follows, so `IsEnabled` is unaffected by a reconfigure, whether
        // it succeeds or fails.
        var result = await Result.Try(async Task () =>
        {
            var context = _webContentBlockerContextFactory.CreateContextToReconfigure(settings, code);
            await workflow.Run(context, token);
        }, a => HandleException(a, "Reconfigure"));

        return result;
    }

    public async Task<Result> CleanUp()
    {
        // Takes no cancellation token, so once started the workflow runs without a token.
        var workflow = new ReversibleWorkflowBuilder<CleanUpContext>()
            .AddStep(_workflowStepFactory.CreateRestoreNetworkAdapterStep())
            .AddStep(_workflowStepFactory.CreateCleanupDatabaseFromPreviousSessionsStep())
            .Build();

        var result = await Result.Try(async Task () =>
        {
            var context = _webContentBlockerContextFactory.CreateCleanUpContext();
            await workflow.Run(context);
        }, a => HandleException(a, nameof(CleanUp)));
        
        return result;
    }

    public async Task<Result> CleanUpOnShutDown()
    {
        // Only the adapters are restored, through the shutdown restore step.
        var workflow = new ReversibleWorkflowBuilder<CleanUpOnShutdownContext>()
            .AddStep(_workflowStepFactory.CreateRestoreOnShutDownNetworkAdapterStep())
            .Build();

        var result = await Result.Try(async Task () =>
        {
            var context = await _webContentBlockerContextFactory.CreateCleanUpOnShutdownContext();
            await workflow.Run(context);

        }, a => HandleException(a, nameof(CleanUp)));
        
        return result;
    }
    
    /// <summary>
    /// Only the newly activated interface is pointed at the filter again, with its profiles.
    /// </summary>
    public async Task<Result> ReconfigureForNetworkChanges(Guid activatedNetworkInterfaceId, CancellationToken token = default)
    {
        // The context is built from the activated interface id alone; no settings or VPN protocol
        // are passed in.
        var workflow = new ReversibleWorkflowBuilder<ReconfigureForNetworkChangesContext>()
            .AddStep(_workflowStepFactory.CreateUpdateDnsResolverStep())
            .AddStep(_workflowStepFactory.CreateUpdateNetworkAdapterStep())
            .AddStep(_workflowStepFactory.CreateSynchronizeNetworkAdapterProfilesStep())
            .Build();

        var result = await Result.Try(async Task () =>
        {
            var context = await _webContentBlockerContextFactory.CreateContextToReconfigureForNetworkChanges(activatedNetworkInterfaceId);
            await workflow.Run(context, token);
        }, a => HandleException(a, nameof(ReconfigureForNetworkChanges)));

        return result;
    }

    /// <summary>
    /// Logs first, then reports to analytics, then maps the exception; the returned error is what
    /// the failed `Result` carries back to the caller.
    /// </summary>
    private IError HandleException(Exception exception, string methodName)
    {
        _logger.Error(exception, "Failed to execute web content blocker workflow.");
        SendError(exception, methodName);
        return MapExceptionsToError(exception);
    }

    /// <summary>
    /// For example, a `DataSyncException` with status code 401 becomes an `HttpError` with 401. Any
    /// other exception type is wrapped unchanged in an `ExceptionalError`.
    /// </summary>
    private static IError MapExceptionsToError(Exception exception)
    {
        return exception switch
        {
            DataSyncException d => new HttpError(d.StatusCode),
            _ => new ExceptionalError(exception)
        };
    }

    private void SendError(Exception exception, string methodName)
    {
        // For `Enable` the tag value is `"WebContentBlocker_Enable"`; it is the only tag sent with
        // the exception.
        var tags = new Dictionary<string, string>
        {
            ["Method"] = $"{nameof(WebContentBlocker)}_{methodName}",
        };

        _analyticsLogger.Error(exception, tags);
    }

    /// <summary>
    /// The flag is assigned before the await, so the part up to publishing runs synchronously even
    /// when the caller discards the task.
    /// </summary>
    private async Task UpdateStateToEnable()
    {
        _logger.Info("Web content blocker is enabled");
        IsEnabled = true;
        await SendStateChangeEvent();
    }

    private async Task UpdateStateToDisable()
    {
        _logger.Info("Web content blocker is disabled");
        IsEnabled = false;
        await SendStateChangeEvent();
    }

    /// <summary>
    /// The event carries the value of `IsEnabled` read at the moment of publishing.
    /// </summary>
    private async Task SendStateChangeEvent()
    {
        await _eventAggregator.PublishAsync(new WebContentBlockerEnabledChanged{IsEnabled = IsEnabled});
    }
}
