/*
 * Field-less MediatR request; whichever handler is registered returns a bool answer.
 */
using MediatR;

namespace Calvelix.AntivirusService.Features.Scanning.Queries;

public record HasAnyScanCompletedQuery : IRequest<bool>;
