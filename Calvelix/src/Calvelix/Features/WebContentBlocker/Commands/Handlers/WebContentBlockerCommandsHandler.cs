/*
 * Handles applying, initializing and restarting the web content blocker by calling the hub client.
 * Apply and initialize first map the feature settings to a DTO with MapToDto. Only apply also
 * takes a verification code and announces the save.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using MediatR;
using Calvelix.Common.Notifications.Dialogs.Extensions;
using Calvelix.Common.Notifications.Dialogs.Notifiers;
using Calvelix.Features.WebContentBlocker.Events;
using Calvelix.Features.WebContentBlocker.Mappers;
using Calvelix.Features.WebContentBlocker.ViewModels;
using Calvelix.Infrastructure.Features.WebContentBlocker.Clients;
using Calvelix.ServiceContracts.WebContentBlocker.Models;
using Calvelix.Utilities;

namespace Calvelix.Features.WebContentBlocker.Commands.Handlers;

public class WebContentBlockerCommandsHandler :
    IRequestHandler<ApplyWebContentBlockerSettingsCommand>,
    IRequestHandler<InitializeWebContentBlockerCommand>,
    IRequestHandler<RestartWebContentBlockerCommand>

{
    private readonly IWebContentBlockerHubClient _webContentBlockerHubClient;
    private readonly IEventAggregator _eventAggregator;

    public WebContentBlockerCommandsHandler(IWebContentBlockerHubClient webContentBlockerHubClient, IEventAggregator eventAggregator)
    {
        _webContentBlockerHubClient = webContentBlockerHubClient;
        _eventAggregator = eventAggregator;
    }

    public async Task Handle(ApplyWebContentBlockerSettingsCommand request, CancellationToken cancellationToken)
    {
        // Publishing WebContentBlockerCategoriesSaved is handed to OnSuccessAsync on the apply
        // result instead of running unconditionally. The event goes out on the UI thread with the
        // request's cancellation token.
        await _webContentBlockerHubClient.ApplyWebContentBlockerSettings(request.Settings.MapToDto(), request.Code)
            .OnSuccessAsync(() =>
            {
                return _eventAggregator.PublishOnUIThreadAsync(new WebContentBlockerCategoriesSaved(), cancellationToken);
            });
    }

    public async Task Handle(InitializeWebContentBlockerCommand request, CancellationToken cancellationToken)
    {
        // Unlike apply, initialize sends no code and publishes no event.
        await _webContentBlockerHubClient.InitializeWebContentBlocker(request.Settings.MapToDto());

    }

    public async Task Handle(RestartWebContentBlockerCommand request, CancellationToken cancellationToken)
    {
        await _webContentBlockerHubClient.RestartWebContentBlocker();
    }
}
