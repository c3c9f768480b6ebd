/*
 * A parameterless MediatR request whose handler answers with a single int count.
 */
using MediatR;

namespace Calvelix.AntivirusService.Features.ProtectionHistory.Queries;

public record GetProtectionHistoryItemsCountQuery :
    IRequest<int>;
