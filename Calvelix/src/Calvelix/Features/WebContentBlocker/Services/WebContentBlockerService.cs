/*
 * Maps the settings model to a DTO and forwards it to the hub client, returning the client's
 * Result task unchanged.
 */
using FluentResults;
using Calvelix.Features.WebContentBlocker.Mappers;
using Calvelix.Features.WebContentBlocker.Models;
using Calvelix.Infrastructure.Features.WebContentBlocker.Clients;
using System.Threading.Tasks;

namespace Calvelix.Features.WebContentBlocker.Services;

public class WebContentBlockerService : IWebContentBlockerService
{
    private readonly IWebContentBlockerHubClient _webContentBlockerHubClient;

    public WebContentBlockerService(IWebContentBlockerHubClient webContentBlockerHubClient)
    {
        _webContentBlockerHubClient = webContentBlockerHubClient;
    }

    public Task<Result> ApplyWebContentBlockerSettings(WebContentBlockerSettings settings)
    {
        // The task is returned without being awaited, so its completion, faults and Result come
        // straight from the hub client; code is passed as null on each call.
        return _webContentBlockerHubClient.ApplyWebContentBlockerSettings(settings.MapToDto(), code: null);
    }
}
