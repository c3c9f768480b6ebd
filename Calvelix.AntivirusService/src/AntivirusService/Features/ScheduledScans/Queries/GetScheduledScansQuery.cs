/*
 * Parameterless MediatR request whose handler returns a GetScheduledScansResponse.
 */
using MediatR;
using Calvelix.AntivirusService.Contracts.ScheduledScans.Responses;

namespace Calvelix.AntivirusService.Features.ScheduledScans.Queries;

public record GetScheduledScansQuery : IRequest<GetScheduledScansResponse>;
