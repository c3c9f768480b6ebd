/*
 * Applies web content blocker settings and VPN state changes. It reads the stored settings from
 * the repository, maps them to the service model, and hands the work to the first injected
 * workflow whose conditions match. ApplySettings asks the mediator for the VPN connection state,
 * then picks an apply-settings workflow using the current settings, the new settings, the VPN
 * state and the protocol. It runs that workflow and then publishes a settings-applied event.
 * ApplyVpnStateChanges stops when settings are missing or disabled; otherwise it runs a matching
 * VPN-state workflow, or does nothing if none matches. Both apply paths log any exception from
 * their try blocks and publish an error event instead of rethrowing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Calvelix.Service.Features.WebContentBlocker.Events;
using Calvelix.Messaging;
using Calvelix.Service.Features.WebContentBlocker.Models;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;
using Calvelix.Service.Features.WebContentBlocker.Mappers;
using Calvelix.Service.Features.WebContentBlocker.Workflows.ApplyVpnStateChanges;
using MediatR;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.ServiceContracts.VpnConnection.Models;
using Calvelix.ServiceContracts.WebContentBlocker.Models;
using Calvelix.Service.Features.VpnConnection.Queries;
using Calvelix.Service.Features.WebContentBlocker.Workflows.ApplySettingsWorkflows;
using WebContentBlockerCategory = Calvelix.ServiceContracts.WebContentBlocker.Models.WebContentBlockerCategory;
using WebContentBlockerSettings = Calvelix.Service.Features.WebContentBlocker.Models.WebContentBlockerSettings;

namespace Calvelix.Service.Features.WebContentBlocker.Services;

/// <summary>
/// Workflow selection follows the enumeration order of the injected collections, so when several
/// workflows match, the first one registered wins.
/// </summary>
public class WebContentBlockerService(
    IEventAggregator eventAggregator,
    IWebContentBlockerRepository webContentBlockerRepository,
    IMediator mediator,
    IEnumerable<IApplySettingsWorkflow> applySettingsWorkflows,
    IEnumerable<IApplyVpnStateChangesWorkflow> applyVpnStateChangesWorkflows)
    : IWebContentBlockerService
{
    private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();
    private readonly IEventAggregator _eventAggregator = eventAggregator;
    private readonly IMediator _mediator = mediator;
    private readonly IWebContentBlockerRepository _webContentBlockerRepository = webContentBlockerRepository;
    private readonly IEnumerable<IApplySettingsWorkflow> _applySettingsWorkflows = applySettingsWorkflows;
    private readonly IEnumerable<IApplyVpnStateChangesWorkflow> _applyVpnStateChangesWorkflows = applyVpnStateChangesWorkflows;

    public async Task ApplySettings(ApplySettingsRequest request)
    {
        _logger.Info("Applying updated settings to web content blocker");

        try
        {
            // A null request and a null Settings both throw ArgumentNullException here, which the
            // catch below turns into an error event rather than passing it to the caller.
            ArgumentNullException.ThrowIfNull(request?.Settings);
            var currentWebContentBlockerSettings = await _webContentBlockerRepository.GetWebContentBlockerSettings();
            
            var currentSettings = currentWebContentBlockerSettings != null 
                ? WebContentBlockerSettingsMapper.MapToModel(currentWebContentBlockerSettings) 
                : null;
                
            // Missing stored settings count as a failure, because choosing a workflow needs the
            // current settings to compare against the updated ones.
            if (currentSettings is null)
            {
                throw new InvalidOperationException("Can't get current settings to apply new settings");
            }
            
           // ConnectionDetails may be null, and in that case a null protocol is passed on for
           // workflow selection.
           var connectionState = await GetVpnConnectionState();
            
            var updatedSettings = request.Settings;
            
            await ApplySettingChanges(currentSettings, updatedSettings, 
                connectionState.VpnState, connectionState.ConnectionDetails?.Protocol);
                
            // This runs only if the chosen workflow finished without throwing, and the event
            // carries the requested settings rather than settings re-read from the repository.
            await SendSuccessEvent(updatedSettings);
        }
        catch (Exception exception)
        {
            _logger.Error(exception,"Error on applying updated settings to web content blocker.");
            // The returned task still completes normally, so callers learn of the failure only
            // through this event and the log.
            await SendErrorEvent(exception);
        }
    }

    public async Task ApplyVpnStateChanges(VpnState state, VpnProtocol protocol)
    {
        _logger.Info("Applying VPN state changes to web content blocker");
        
        try
        {
            var webContentBlockerSettingsData = await _webContentBlockerRepository.GetWebContentBlockerSettings();
            var currentSettings = webContentBlockerSettingsData != null 
                ? WebContentBlockerSettingsMapper.MapToModel(webContentBlockerSettingsData) 
                : null;
            
            // If web content blocker is disabled, don't apply anything
            if (currentSettings == null || !currentSettings.IsEnabled)
            {
                return;
            }
            
            // The non-nullable protocol is widened to VpnProtocol? here to match the workflow
            // condition signature.
            await ApplyVpnConnectionStateChanges(state, protocol, currentSettings);
        }
        catch (Exception exception)
        {
            _logger.Error(exception,"Error on applying VPN state changes to web content blocker.");
            await SendErrorEvent(exception);
        }
    }
    
    /// <summary>
    /// Returns null when the repository has no stored settings.
    /// </summary>
    public async Task<WebContentBlockerSettings?> GetSettings()
    {  
        var webContentBlockerSettings = await _webContentBlockerRepository.GetWebContentBlockerSettings();
        return webContentBlockerSettings != null
            ? WebContentBlockerSettingsMapper.MapToModel(webContentBlockerSettings)
            : null;
    }

    /// <summary>
    /// Each category is flagged as blocked when its Id appears in the stored BlockedWebCategoryIds.
    /// For example, with blocked ids {3} and categories 1, 2 and 3, only category 3 is marked
    /// blocked. When no settings are stored, an empty list is returned even though the categories
    /// were still fetched.
    /// </summary>
    public async Task<List<WebContentBlockerCategory>> GetWebContentBlockerCategories()
    {
        var settings = await GetSettings();
        var categories = await _webContentBlockerRepository.GetWebContentBlockerCategories();
        return settings == null 
            ? new List<WebContentBlockerCategory>() 
            : categories
                .Select(a => WebContentBlockerSettingsMapper.MapToModel(a, 
                    settings.BlockedWebCategoryIds.Contains(a.Id)))
                .ToList();
    }

    private async Task ApplySettingChanges(
        WebContentBlockerSettings currentSettings, 
        WebContentBlockerSettings updatedSettings, 
        VpnState vpnState, 
        VpnProtocol? protocol)
    {
        var applySettingsWorkflow = _applySettingsWorkflows
            .FirstOrDefault(a => a.HasConditionsForWorkflow(currentSettings, updatedSettings, vpnState, protocol));

        if (applySettingsWorkflow is null)
        {
            // Unlike the VPN-state path, having no matching workflow for a settings change is an
            // error, and it ends up as an error event.
            throw new InvalidOperationException("Can't find any suitable workflow for the settings changes");
        }
        
        var workflow = applySettingsWorkflow.Build();

        // The context is built from the updated settings only; the current settings were used just
        // to choose the workflow.
        var workContext = await applySettingsWorkflow.CreateContext(updatedSettings);
            
        await workflow.Run(workContext);
    }

    private async Task ApplyVpnConnectionStateChanges(
        VpnState state, 
        VpnProtocol? protocol, 
        WebContentBlockerSettings settings)
    {
        var applyVpnStateChangesWorkflow = _applyVpnStateChangesWorkflows.FirstOrDefault(
            a => a.HasConditionsForWorkflow(state, protocol, settings));

        if (applyVpnStateChangesWorkflow is null)
        {
            // No matching workflow is a normal outcome here, meaning this state change needs no
            // action.
            return;
        }
        
        var workflow = applyVpnStateChangesWorkflow.Build();

        // The context comes from the stored settings, since no new settings are involved in a VPN
        // state change.
        var workContext = await applyVpnStateChangesWorkflow.CreateContext(settings);
            
        await workflow.Run(workContext);
    }

    private async Task SendErrorEvent(Exception exception)
    {
        // Every failure is reported with the same ErrorCode 1, and exception.ToString() includes
        // the exception type, the message, any inner exceptions and the stack trace.
        var failedEvent = new WebContentBlockerErrorOccured
        {
            ErrorCode = 1,
            ErrorMessage = exception.ToString(),
        };

        await _eventAggregator.PublishAsync(failedEvent);
    }

    private async Task SendSuccessEvent(WebContentBlockerSettings settings)
    {
        var updatedEvent = new WebContentBlockerSettingsApplied()
        {
            Settings = settings,
        };

        await _eventAggregator.PublishAsync(updatedEvent);
    }
    
    private async Task<Calvelix.ServiceContracts.VpnConnection.Models.VpnConnectionState> GetVpnConnectionState()
    {
        // MediatR routes the query to its registered handler, and whatever that handler returns is
        // passed straight back.
        var connectionState = await _mediator.Send(new VpnConnectionStateQuery());
        return connectionState;
    }
}
