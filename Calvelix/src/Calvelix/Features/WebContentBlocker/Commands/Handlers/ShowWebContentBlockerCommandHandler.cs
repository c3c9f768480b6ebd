/*
 * Decides which web content blocker screen to open when ShowWebContentBlockerCommand is sent. The
 * checks run in order: if the blocker is already set up, settings opens; if the feature is
 * unavailable, the paywall modal opens; otherwise the welcome modal opens only if categories are
 * already loaded. When no categories are loaded, the handler syncs them behind a loader, publishes
 * WebContentBlockerSetupInitializationFailed and opens nothing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using MediatR;
using Calvelix.Common.Notifications.Dialogs.Extensions;
using Calvelix.Common.Notifications.Dialogs.Notifiers;
using Calvelix.Common.Routing.Services;
using Calvelix.Features.WebContentBlocker.Events;
using Calvelix.Features.WebContentBlocker.Queries;
using Calvelix.Features.WebContentBlocker.ViewModels;
using Calvelix.Infrastructure.Features.WebContentBlocker.Clients;
using Calvelix.Routing.Models;
using Calvelix.ServiceContracts.WebContentBlocker.Models;
using Calvelix.Utilities;

namespace Calvelix.Features.WebContentBlocker.Commands.Handlers;

public class ShowWebContentBlockerCommandHandler : IRequestHandler<ShowWebContentBlockerCommand>
{
    private readonly IMediator _mediator;
    private readonly IAppNavigator _appNavigator;
    private readonly IWebContentBlockerHubClient _webContentBlockerHubClient;
    private readonly IEventAggregator _eventAggregator;
    private readonly IDialogNotifier _dialogNotifier;

    public ShowWebContentBlockerCommandHandler(
        IMediator mediator,
        IAppNavigator appNavigator,
        IWebContentBlockerHubClient webContentBlockerHubClient,
        IEventAggregator eventAggregator,
        IDialogNotifier dialogNotifier)
    {
        _mediator = mediator;
        _appNavigator = appNavigator;
        _webContentBlockerHubClient = webContentBlockerHubClient;
        _eventAggregator = eventAggregator;
        _dialogNotifier = dialogNotifier;
    }

    public async Task Handle(ShowWebContentBlockerCommand request, CancellationToken cancellationToken)
    {
        // The setup check comes first, so a user who already set up the blocker reaches settings
        // without the availability query running.
        if (await IsWebContentBlockerAlreadySetup())
        {
            await _appNavigator.OpenScreen<WebContentBlockerSettingsViewModel>(RouterType.Settings);
            return;
        }

        if (!await IsWebContentBlockerAvailable())
        {
            await _appNavigator.OpenScreen<WebContentBlockerPayWallScreenViewModel>(RouterType.Modal);
            return;
        }

        if (await IsWebContentBlockerSetupInitialized())
        {
            await _appNavigator.OpenScreen<WebContentBlockerWelcomeScreenViewModel>(RouterType.Modal);
        }
    }

    /// <summary>
    /// A non-empty category list counts as initialized. An empty list is passed as the default to
    /// GetValueOrDefault, so a result with no value is treated the same as having no categories.
    /// </summary>
    private async Task<bool> IsWebContentBlockerSetupInitialized()
    {
        var categories = await _webContentBlockerHubClient.GetWebContentBlockerCategories();
        var hasWebContentBlockerCategory = categories.GetValueOrDefault(new List<WebContentBlockerCategory>()).Any();

        if (hasWebContentBlockerCategory)
        {
            return true;
        }

        // The sync runs here, but the method still returns false, so Handle opens no screen on
        // this call even if the sync succeeds.
        await NotifyAndSyncWebContentBlockerCategories();
        return false;
    }

    private async Task NotifyAndSyncWebContentBlockerCategories()
    {
        await _dialogNotifier.ShowLoaderWhile(async () =>
        {
            await _mediator.Send(new SyncWebContentBlockerCategoriesCommand());
            // The failure event is published after the sync completes and while the loader is
            // still shown, because both run inside the same ShowLoaderWhile callback.
            await _eventAggregator.PublishOnUIThreadAsync(new WebContentBlockerSetupInitializationFailed());
        });
    }

    private Task<bool> IsWebContentBlockerAvailable()
    {
        return _mediator.Send(new GetIsWebContentBlockerFeatureAvailableQuery());
    }

    private Task<bool> IsWebContentBlockerAlreadySetup()
    {
        return _mediator.Send(new GetIsWebContentBlockerAlreadySetUpQuery());
    }
}
