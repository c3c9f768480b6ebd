/*
 * Parameterless MediatR request whose handler returns a single bool.
 */
using MediatR;

namespace Calvelix.AntivirusService.Features.ScheduledScans.Queries;

public record AreAllScheduledScansDisabledQuery : IRequest<bool>;
