/*
 * Carries a renewal token and an authentication token as a pair fixed at construction, each passed
 * to Guard.NotEmpty before it is stored and afterwards exposed only through getters.
 */
using Calvelix.Utilities;

namespace Calvelix.Domain.Settings
{
    public class Tokens
    {
        private readonly string _renewalToken;

        public Tokens(string renewalToken, string authenticationToken)
        {
            Guard.NotEmpty(renewalToken, nameof(renewalToken));
            Guard.NotEmpty(authenticationToken, nameof(authenticationToken));
            _renewalToken = renewalToken;
            _authenticationToken = authenticationToken;
        }

        public string RenewalToken
        {
            get { return _renewalToken; }
        }

        /// <summary>
        /// Readonly, so only the constructor can assign it.
        /// </summary>
        private readonly string _authenticationToken;
        public string AuthenticationToken
        {
            get { return _authenticationToken; }
        }
    }
}
