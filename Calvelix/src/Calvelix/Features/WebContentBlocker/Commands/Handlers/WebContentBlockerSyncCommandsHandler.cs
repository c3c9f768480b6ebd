/*
 * Triggers two hub-side syncs, one for categories and one for the setting, each from its own
 * command. Neither handler reads data from the request or returns a value.
 * ShowWebContentBlockerCommandHandler sends the category sync when it finds no categories loaded.
 */
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Calvelix.Features.WebContentBlocker.Mappers;
using Calvelix.Infrastructure.Features.WebContentBlocker.Clients;
using Calvelix.ServiceContracts.WebContentBlocker.Models;
using Calvelix.Utilities.SystemProcesses;

namespace Calvelix.Features.WebContentBlocker.Commands.Handlers;

public class WebContentBlockerSyncCommandsHandler :
    IRequestHandler<SyncWebContentBlockerCategoriesCommand>,
    IRequestHandler<SyncWebContentBlockerSettingCommand>

{
    private readonly IWebContentBlockerHubClient _webContentBlockerHubClient;
    public WebContentBlockerSyncCommandsHandler(IWebContentBlockerHubClient webContentBlockerHubClient)
    {
        _webContentBlockerHubClient = webContentBlockerHubClient;
    }

    /// <summary>
    /// Because the hub call is awaited, a sender such as the loader in the show handler waits until
    /// the category sync call returns.
    /// </summary>
    public async Task Handle(SyncWebContentBlockerCategoriesCommand request, CancellationToken cancellationToken)
    {
        await _webContentBlockerHubClient.SyncWebContentBlockerCategories();

    }

    public async Task Handle(SyncWebContentBlockerSettingCommand request, CancellationToken cancellationToken)
    {
        await _webContentBlockerHubClient.SyncWebContentBlockerSetting();
    }
}
