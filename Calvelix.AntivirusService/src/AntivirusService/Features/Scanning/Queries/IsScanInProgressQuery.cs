/*
 * Empty MediatR request, resolved to a bool by its registered handler.
 */
using MediatR;

namespace Calvelix.AntivirusService.Features.Scanning.Queries;

public record IsScanInProgressQuery : IRequest<bool>;
