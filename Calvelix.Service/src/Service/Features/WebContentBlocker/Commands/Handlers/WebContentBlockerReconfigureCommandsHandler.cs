/*
 * Reacts to VPN state changes and gateway network adapter changes by reconfiguring the web content
 * blocker. Each command is handed to a command coordinator as a deferred call. When it runs, the
 * call loads the stored blocker settings and stops if they do not call for the blocker to be on.
 * Otherwise it asks the blocker to reconfigure for the change. The returned result becomes either
 * a reconfigured event or an error event on the event aggregator.
 */
using FluentResults;
using MediatR;
using NLog;
using Calvelix.Messaging;
using Calvelix.Service.Features.WebContentBlocker.Events;
using Calvelix.Service.Features.WebContentBlocker.Extensions;
using Calvelix.Service.Features.WebContentBlocker.Mappers;
using Calvelix.Service.Features.WebContentBlocker.Models;
using Calvelix.Service.Features.WebContentBlocker.Services;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;
using Calvelix.Utilities;

namespace Calvelix.Service.Features.WebContentBlocker.Commands.Handlers;

public class WebContentBlockerReconfigureCommandsHandler : IRequestHandler<ApplyVpnStateChangeCommand>,
    IRequestHandler<ApplyGatewayNetworkAdapterChangeCommand>
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
    private readonly IWebContentBlockerRepository _webContentBlockerRepository;
    private readonly IWebContentBlocker _webContentBlocker;
    private readonly IEventAggregator _eventAggregator;
    /// <summary>
    /// Every command goes through this coordinator rather than running directly in the handler.
    /// </summary>
    private readonly IWebContentBlockerCommandCoordinator _webContentBlockerCommandCoordinator;
    
    public WebContentBlockerReconfigureCommandsHandler(
        IWebContentBlockerRepository webContentBlockerRepository,
        IWebContentBlocker webContentBlocker,
        IEventAggregator eventAggregator,
        IWebContentBlockerCommandCoordinator webContentBlockerCommandCoordinator)
    {
        _webContentBlockerRepository = webContentBlockerRepository;
        _webContentBlocker = webContentBlocker;
        _eventAggregator = eventAggregator;
        _webContentBlockerCommandCoordinator = webContentBlockerCommandCoordinator;
    }
    
    public async Task Handle(ApplyGatewayNetworkAdapterChangeCommand request, CancellationToken cancellationToken)
    {
        // Only a lambda is passed, so the reconfiguration starts when the coordinator invokes it,
        // not when MediatR calls this method.
        await _webContentBlockerCommandCoordinator.Execute(() 
            => ApplyGatewayNetworkAdapterChange(request, cancellationToken));
    }

    public async Task Handle(ApplyVpnStateChangeCommand request, CancellationToken token)
    {
        await _webContentBlockerCommandCoordinator.Execute(() 
            => ApplyVpnStateChange(request, token));
    }
    
    private async Task ApplyGatewayNetworkAdapterChange(
        ApplyGatewayNetworkAdapterChangeCommand request,
        CancellationToken cancellationToken)
    {
        _logger.Info("Applying gateway network adapter changes to web content blocker");

        // Settings are read from the repository on every command, so a change to the stored
        // settings applies to the next network or VPN event.
        var settings = await GetCurrentSettings();

        if (!settings!.ShouldTurnOn())
        {
            _logger.Info("Web content blocker is disabled from settings, gateway network changes will not be applied");
            return;
        }
        
        // The cancellation token reaches only the blocker call; the settings read and the event
        // publishing ignore it.
        var reconfigurationResult = await _webContentBlocker
            .ReconfigureForNetworkChanges(request.UpdatedNetworkAdapterId, cancellationToken);
        
        await HandleReconfigurationResult(reconfigurationResult);
    }
    
    private async Task ApplyVpnStateChange(ApplyVpnStateChangeCommand request, CancellationToken token)
    {
        _logger.Info("Applying VPN state change to web content blocker");

        var settings = await GetCurrentSettings();

        if (!settings!.ShouldTurnOn())
        {
            _logger.Info("Web content blocker is disabled from settings, vpn state changes will not be applied");
            return;
        }
        
        // Only the Connected and Disconnected states trigger work. Any other state returns after
        // the settings check without reconfiguring or publishing anything.
        if (request.NewState == ServiceContracts.VPN.Models.VpnState.Connected)
        {
            var reconfigurationResult = await _webContentBlocker
                .ReconfigureForConnectedVpn(settings, request.Protocol, token);
        
            await HandleReconfigurationResult(reconfigurationResult);
            
            return;
        }
        
        if (request.NewState == ServiceContracts.VPN.Models.VpnState.Disconnected)
        {
            var reconfigurationResult = await _webContentBlocker
                .ReconfigureForDisconnectedVpn(settings, request.Protocol, token);
        
            await HandleReconfigurationResult(reconfigurationResult);
        }
    }

    /// <summary>
    /// Returns null when the repository has no stored settings, and otherwise the mapped settings
    /// model.
    /// </summary>
    private async Task<WebContentBlockerSettings?> GetCurrentSettings()
    {
        var settings = await _webContentBlockerRepository
            .GetWebContentBlockerSettings();

        return settings is not null ? 
            settings.MapToModel() : null;
    }

    /// <summary>
    /// Exactly one event follows each reconfiguration: success publishes the reconfigured event,
    /// and failure publishes the error event. The result's error details are not forwarded in
    /// either event.
    /// </summary>
    private async Task HandleReconfigurationResult(Result reconfigurationResult)
    {
        await reconfigurationResult
            .OnSuccessAsync(SendReconfigurationSuccessEvent)
            .OnFailureAsync(SendReconfigurationErrorEvent);
    }
    
    private async Task SendReconfigurationSuccessEvent()
    {
        await _eventAggregator.PublishAsync(new WebContentBlockerReconfigured());
    }

    private async Task SendReconfigurationErrorEvent()
    {
        await _eventAggregator.PublishAsync(new WebContentBlockerReconfigurationErrorOccured());
    }
}
