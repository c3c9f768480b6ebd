/*
 * A MediatR request carrying a starting id and an item count, both required at initialization.
 */
using MediatR;
using Calvelix.AntivirusService.Features.ProtectionHistory.Models;

namespace Calvelix.AntivirusService.Features.ProtectionHistory.Queries;

public record GetProtectionHistoryItemsFromQuery :
    IRequest<GetProtectionHistoryItemsQueryResponse>
{
    public required long FromId { get; init; }
    public required int Count { get; init; }
}
