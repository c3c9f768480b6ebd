/*
 * Answers both authentication queries from the persisted auth data. AuthTokenQuery returns the
 * stored token as it is, and UserLoggedInQuery reports only whether that token is present.
 */
using MediatR;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.Authentication;

namespace Calvelix.Service.Features.Authentication.Queries.Handlers;

public class LoginQueryHandler : IRequestHandler<AuthTokenQuery, string>, IRequestHandler<UserLoggedInQuery, bool>
{
    private readonly IAuthenticationDataRepository _authDataRepository;

    public LoginQueryHandler(IAuthenticationDataRepository authDataRepository)
    {
        _authDataRepository = authDataRepository;
    }

    public async Task<string> Handle(AuthTokenQuery request, CancellationToken cancellationToken)
    {
        return await _authDataRepository.GetAuthToken();
    }

    public async Task<bool> Handle(UserLoggedInQuery request, CancellationToken cancellationToken)
    {
        var token = await _authDataRepository.GetAuthToken();
        // A null or empty token counts as logged out; any other value counts as logged in, with no
        // check of expiry or validity here.
        return !string.IsNullOrEmpty(token);
    }
}
