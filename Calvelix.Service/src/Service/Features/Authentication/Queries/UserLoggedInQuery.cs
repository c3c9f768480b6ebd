/*
 * Request asking whether a user is logged in, answered by LoginQueryHandler.
 */
using MediatR;

namespace Calvelix.Service.Features.Authentication.Queries;

public record UserLoggedInQuery : IRequest<bool>;
