/*
 * Answers the auth-token query by awaiting the authentication data repository and handing its
 * result straight back to the MediatR caller.
 */
using MediatR;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.Authentication;

namespace Calvelix.Service.Features.Authentication.Queries.Handlers
{
    public class GetAuthTokenQueryHandler(IAuthenticationDataRepository authDataRepository) : IRequestHandler<GetAuthTokenQuery, string>
    {
        private readonly IAuthenticationDataRepository _authDataRepository = authDataRepository;

        /// <summary>
        /// The query has no fields, so each call returns whatever token the repository holds at
        /// that moment.
        /// </summary>
        public async Task<string> Handle(GetAuthTokenQuery request, CancellationToken cancellationToken)
        {
            return await _authDataRepository.GetAuthToken();
        }
    }
}
