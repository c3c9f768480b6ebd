/*
 * Stops and clears the web content blocker when the user logs out or its remote configuration is
 * deleted, but only while the feature is reported enabled. Each event sends its own stop command
 * through the mediator. Both paths share one success step: it wipes the stored blocker settings,
 * DNS filter settings and network adapter configurations, then publishes WebContentBlockerRemoved.
 * A failed stop is only logged, so storage is kept and no removal event goes out. The instance
 * subscribes itself to the event aggregator when it is constructed.
 */
using FluentResults;
using MediatR;
using NLog;
using Calvelix.Communication.Internal.Contracts;
using Calvelix.Infrastructure.Diagnostics;
using Calvelix.Messaging;
using Calvelix.Service.Features.Authentication.Events;
using Calvelix.Service.Features.VpnConnection.Events;
using Calvelix.Service.Features.WebContentBlocker.Commands;
using Calvelix.Service.Features.WebContentBlocker.Events;
using Calvelix.Service.Features.WebContentBlocker.Observers;
using Calvelix.Utilities;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;

namespace Calvelix.Service.Features.WebContentBlocker.Managers;

public class WebContentBlockerRemoveManager :
    IHandle<UserLoggedOut>,
    IHandle<WebContentBlockerRemoteConfigDeleted>
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

    private readonly IWebContentBlockerRepository _webContentBlockerRepository;
    private readonly INetworkAdapterConfigurationRepository _networkAdapterConfigurationRepository;
    private readonly IWebContentBlockerFeatureObserver _wcbFeatureObserver;
    private readonly IMediator _mediator;
    private readonly IEventAggregator _eventAggregator;

    public WebContentBlockerRemoveManager(
        IWebContentBlockerRepository webContentBlockerRepository,
        IWebContentBlockerFeatureObserver wcbFeatureObserver,
        IMediator mediator,
        IEventAggregator eventAggregator,
        INetworkAdapterConfigurationRepository networkAdapterConfigurationRepository)
    {
        _webContentBlockerRepository = webContentBlockerRepository;
        _wcbFeatureObserver = wcbFeatureObserver;
        _mediator = mediator;
        _eventAggregator = eventAggregator;
        _networkAdapterConfigurationRepository = networkAdapterConfigurationRepository;
        // Subscribing here registers both IHandle implementations, so an instance receives these
        // events as soon as it exists.
        eventAggregator.Subscribe(this);
    }

    public async Task HandleAsync(UserLoggedOut message, CancellationToken cancellationToken)
    {
        // When the feature is disabled the handler returns early, so nothing is stopped, cleaned
        // or published.
        var isWcbEnabled = await _wcbFeatureObserver.IsWebContentBlockerFeatureEnabled();
        if (!isWcbEnabled)
        {
            return;
        }

        _logger.Info("Removing web content blocker on user logout");
        await RemoveWebContentBlockerOnUserLogout(cancellationToken);
    }

    public async Task HandleAsync(WebContentBlockerRemoteConfigDeleted message, CancellationToken cancellationToken)
    {
        var isWcbEnabled = await _wcbFeatureObserver.IsWebContentBlockerFeatureEnabled();
        if (!isWcbEnabled)
        {
            return;
        }

        _logger.Info("Removing web content blocker on remote config delete");
        await RemoveWebContentBlockerOnRemoteConfigDelete(cancellationToken);
    }

    private async Task RemoveWebContentBlockerOnRemoteConfigDelete(CancellationToken cancellationToken)
    {
        // The remote-delete path sends StopWebContentBlockerOnRemotelyStoppedCommand, while logout
        // sends StopWebContentBlockerCommand. After that, both paths handle success and failure
        // the same way.
        await _mediator.Send(new StopWebContentBlockerOnRemotelyStoppedCommand(), cancellationToken)
            .OnSuccessAsync(async () =>
            {
                await HandleWebContentBlockerStoppedSuccessfully(cancellationToken);
            })
            .OnFailureAsync(result =>
            {
                // The failure message joins the Message of every error in the result with ", ".
                _logger.Error(
                    $"Failed to remove web content blocker on remote config delete. Errors: {string.Join(", ", result.Select(p => p.Message))}");
                return Task.CompletedTask;
            });
    }

    private async Task RemoveWebContentBlockerOnUserLogout(CancellationToken cancellationToken)
    {
        await _mediator.Send(new StopWebContentBlockerCommand(), cancellationToken)
            .OnSuccessAsync(async () =>
            {
                await HandleWebContentBlockerStoppedSuccessfully(cancellationToken);
            })
            .OnFailureAsync(result =>
            {
                _logger.Error(
                    $"Failed to remove web content blocker on user logout. Errors: {string.Join(", ", result.Select(p => p.Message))}");
                return Task.CompletedTask;
            });
    }

    private async Task HandleWebContentBlockerStoppedSuccessfully(CancellationToken cancellationToken)
    {
        // Storage is cleaned before the event is published, so WebContentBlockerRemoved
        // subscribers see the settings already cleared. If a cleanup call throws, the event is not
        // published.
        await CleanWebContentBlockerStorage();
        await _eventAggregator.PublishAsync(new WebContentBlockerRemoved(), cancellationToken);
    }

    private async Task CleanWebContentBlockerStorage()
    {
        // The three clean calls run one after another, each awaited before the next starts.
        await _webContentBlockerRepository.CleanWebContentBlockerSettings();
        await _webContentBlockerRepository.CleanDnsFilterSettings();
        await _networkAdapterConfigurationRepository.CleanAllNetworkAdapterConfigurations();
    }
}
