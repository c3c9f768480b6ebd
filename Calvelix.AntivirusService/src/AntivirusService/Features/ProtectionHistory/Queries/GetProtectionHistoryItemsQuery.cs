/*
 * A MediatR request carrying only a required item count, answered with a
 * GetProtectionHistoryItemsQueryResponse.
 */
using MediatR;
using Calvelix.AntivirusService.Features.ProtectionHistory.Models;

namespace Calvelix.AntivirusService.Features.ProtectionHistory.Queries;

public record GetProtectionHistoryItemsQuery :
    IRequest<GetProtectionHistoryItemsQueryResponse>
{
    public required int Count { get; init; }
}
