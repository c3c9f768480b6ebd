/*
 * Parameterless MediatR query whose handler returns a nullable DateTime, so callers must handle a
 * null result.
 */
using MediatR;

namespace Calvelix.AntivirusService.Features.Settings.Queries;

public record CurrentVersionFirstStartTimeQuery : IRequest<DateTime?>;
