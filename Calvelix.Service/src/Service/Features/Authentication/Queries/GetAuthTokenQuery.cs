/*
 * Empty MediatR request message; sending it yields the authentication token string.
 */
using MediatR;

namespace Calvelix.Service.Features.Authentication.Queries
{
    public record GetAuthTokenQuery : IRequest<string> { }
}
