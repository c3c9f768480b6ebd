/*
 * Serves protection history requests from hub clients by turning each call into a MediatR query or
 * command and awaiting the result. The only state is the injected mediator. The three item-reading
 * methods copy the handler's Items into a new GetProtectionHistoryItemsResponse. The count and
 * clear methods return the mediator result directly or just await completion.
 */
using MediatR;

using Calvelix.AntivirusService.Contracts.ProtectionHistory.Hubs;
using Calvelix.AntivirusService.Contracts.ProtectionHistory.Models;
using Calvelix.AntivirusService.Features.ProtectionHistory.Queries;

namespace Calvelix.AntivirusService.Features.ProtectionHistory.Hubs;

public class ProtectionHistoryHub : IProtectionHistoryHubServer
{
    private readonly IMediator _mediator;

    public ProtectionHistoryHub(IMediator mediator)
    {
        _mediator = mediator;
    }

    public async Task<GetProtectionHistoryItemsResponse> GetAllProtectionHistoryItems()
    {
        // The query result is a separate type from the hub's response, so only its Items are
        // carried over.
        var response = await _mediator.Send(new GetAllProtectionHistoryItemsQuery());

        return new GetProtectionHistoryItemsResponse
        {
            Items = response.Items,
        };
    }

    public async Task<GetProtectionHistoryItemsResponse> GetProtectionHistoryItems(int count)
    {
        // The count is forwarded exactly as the client sent it, with no check here.
        var response = await _mediator.Send(new GetProtectionHistoryItemsQuery()
        {
            Count = count,
        });

        return new GetProtectionHistoryItemsResponse
        {
            Items = response.Items,
        };
    }

    public async Task<GetProtectionHistoryItemsResponse> GetProtectionHistoryItemsFrom(long fromId, int count)
    {
        // Both fromId and count go into the query unchanged. How they select items is decided by
        // the query's handler.
        var response = await _mediator.Send(new GetProtectionHistoryItemsFromQuery()
        {
            FromId = fromId,
            Count = count,
        });

        return new GetProtectionHistoryItemsResponse
        {
            Items = response.Items,
        };
    }

    public async Task<int> GetProtectionHistoryItemsCount()
    {
        // Unlike the item methods, the count comes back without any wrapping.
        return await _mediator.Send(new GetProtectionHistoryItemsCountQuery());
    }

    public async Task ClearProtectionHistoryItems()
    {
        // The short Commands prefix resolves through the enclosing Features.ProtectionHistory
        // namespace to the clear command.
        await _mediator.Send(new Commands.ClearAllProtectionHistoryItemsCommand());
    }
}
