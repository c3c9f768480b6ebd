/*
 * Request for the stored authentication token, answered by LoginQueryHandler.
 */
using MediatR;

namespace Calvelix.Service.Features.Authentication.Queries;

public record AuthTokenQuery : IRequest<string>;
