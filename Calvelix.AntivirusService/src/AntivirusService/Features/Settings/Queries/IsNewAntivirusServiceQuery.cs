/*
 * Parameterless MediatR query that its handler answers with a plain true or false value.
 */
using MediatR;

namespace Calvelix.AntivirusService.Features.Settings.Queries;

public record IsNewAntivirusServiceQuery : IRequest<bool>;
