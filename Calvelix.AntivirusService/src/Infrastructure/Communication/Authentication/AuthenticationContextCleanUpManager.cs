/*
 * Removes a client's authentication context when the connection tracker reports that the client
 * disconnected, so contexts do not outlive their connections.
 */
using Calvelix.Infrastructure.Communication.Authentication;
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
            // The subscription is made in the constructor, so disconnects are only handled once
            // this manager has been created.
            connectionTracker.ClientDisconnected += OnClientDisconnected;
        }

        private void OnClientDisconnected(object sender, string connectionId)
        {
            // Passes the connection id as the lookup key, so a context is only removed if it was
            // added under that same id.
            _authenticationService.RemoveAuthenticationContext(connectionId);
        }
    }
}
