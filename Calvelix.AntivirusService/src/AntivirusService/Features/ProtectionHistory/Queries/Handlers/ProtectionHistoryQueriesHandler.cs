/*
 * Answers four MediatR read requests about protection history by passing each one to the injected
 * repository. Three requests return item lists: all items, a set limited by a count, or a count of
 * items starting from an id. The fourth returns the item count as an int. Every list result goes
 * through CreateProtectionHistoryResponse, which turns each persistence item into the feature's
 * model with ProtectionHistoryItemFactory.Create. The only state the handler keeps is the
 * repository reference.
 */
using MediatR;
using TelleRen.Persistence.Contracts.ProtectionHistory;
using Calvelix.AntivirusService.Features.ProtectionHistory.Models;
using Calvelix.AntivirusService.Features.ProtectionHistory.Shared;

namespace Calvelix.AntivirusService.Features.ProtectionHistory.Queries.Handlers;

public class ProtectionHistoryQueriesHandler :
    IRequestHandler<GetProtectionHistoryItemsQuery, GetProtectionHistoryItemsQueryResponse>,
    IRequestHandler<GetProtectionHistoryItemsFromQuery, GetProtectionHistoryItemsQueryResponse>,
    IRequestHandler<GetAllProtectionHistoryItemsQuery, GetProtectionHistoryItemsQueryResponse>,
    IRequestHandler<GetProtectionHistoryItemsCountQuery, int>
{
    private readonly IProtectionHistoryRepository _protectionHistoryRepository;

    public ProtectionHistoryQueriesHandler(IProtectionHistoryRepository protectionHistoryRepository)
    {
        _protectionHistoryRepository = protectionHistoryRepository;
    }

    public async Task<GetProtectionHistoryItemsQueryResponse> Handle(GetAllProtectionHistoryItemsQuery request, CancellationToken cancellationToken)
    {
        var items = await _protectionHistoryRepository.GetAllProtectionHistoryItems();

        return CreateProtectionHistoryResponse(items);
    }

    public async Task<int> Handle(GetProtectionHistoryItemsCountQuery request, CancellationToken cancellationToken)
    {
        return await _protectionHistoryRepository.GetProtectionHistoryItemsCount();
    }

    public async Task<GetProtectionHistoryItemsQueryResponse> Handle(GetProtectionHistoryItemsFromQuery request, CancellationToken cancellationToken)
    {
        // FromId and Count are passed on unchanged, so the repository alone decides how the
        // starting id and the count limit the result.
        var items = await _protectionHistoryRepository.GetProtectionHistoryItemsFrom(request.FromId, request.Count);

        return CreateProtectionHistoryResponse(items);
    }

    public async Task<GetProtectionHistoryItemsQueryResponse> Handle(GetProtectionHistoryItemsQuery request, CancellationToken cancellationToken)
    {
        var items = await _protectionHistoryRepository.GetProtectionHistoryItems(request.Count);

        return CreateProtectionHistoryResponse(items);
    }

    /// <summary>
    /// Select maps the items one to one and keeps the repository's order, so an empty list gives an
    /// empty Items list. A null list would make Select throw ArgumentNullException.
    /// </summary>
    private static GetProtectionHistoryItemsQueryResponse CreateProtectionHistoryResponse(List<TelleRen.Persistence.Contracts.ProtectionHistory.Models.ProtectionHistoryItem> items)
    {
        return new GetProtectionHistoryItemsQueryResponse
        {
            Items = items.Select(ProtectionHistoryItemFactory.Create).ToList(),
        };
    }
}
