/*
 * Immutable pair of a renewal token and an authentication token; the constructor passes both
 * through Guard.NotEmpty before storing either.
 */
using Calvelix.Utilities;

namespace Calvelix.Domain.Settings
{
    public class Tokens
    {
        public Tokens(string renewalToken, string authenticationToken)
        {
            Guard.NotEmpty(renewalToken, nameof(RenewalToken));
            Guard.NotEmpty(authenticationToken, nameof(authenticationToken));

            RenewalToken = renewalToken;
            AuthenticationToken = authenticationToken;
        }

        public string RenewalToken { get; }

        public string AuthenticationToken { get; }
    }
}
