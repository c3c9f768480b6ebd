/*
 * A parameterless MediatR request with no limit or starting id, answered with a
 * GetProtectionHistoryItemsQueryResponse.
 */
using MediatR;
using Calvelix.AntivirusService.Features.ProtectionHistory.Models;

namespace Calvelix.AntivirusService.Features.ProtectionHistory.Queries;

public record GetAllProtectionHistoryItemsQuery :
    IRequest<GetProtectionHistoryItemsQueryResponse>;
