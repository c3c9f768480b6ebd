/*
 * Carries no data; a registered MediatR handler returns a bool for it.
 */
using MediatR;

namespace Calvelix.AntivirusService.Features.Scanning.Queries;

public record CanScanBeStartedQuery : IRequest<bool>;
