/*
 * Removes a connection's authentication context when the connection tracker reports that the
 * client disconnected, keyed by the client's public key. The handler is attached in the
 * constructor, so cleanup begins only once an instance has been built.
 */
using Calvelix.Infrastructure.Communication.SignalR;

namespace Calvelix.Infrastructure.Communication.Authentication
{
    public class AuthenticationContextCleanUpManager
    {
        private readonly IAuthenticationService _authenticationService;

        public AuthenticationContextCleanUpManager(
            IAuthenticationService authenticationService,
            IConnectionTracker connectionTracker)
        {
            _authenticationService = authenticationService;
            connectionTracker.ClientDisconnected += (sender, publicKey) =>
            {
                _authenticationService.RemoveAuthenticationContext(publicKey);
            };
        }
    }
}
