using Calvelix.Utilities;

namespace Calvelix.API.Models
{
    /// <summary>
    /// The stored pair of tokens; both must be non-empty.
    /// </summary>
    public class Tokens
    {
        public Tokens(string renewalToken, string authenticationToken)
        {
            Guard.NotEmpty(renewalToken, nameof(renewalToken));
            Guard.NotEmpty(authenticationToken, nameof(authenticationToken));

            RenewalToken = renewalToken;
            AuthenticationToken = authenticationToken;
        }

        public string RenewalToken { get; }

        public string AuthenticationToken { get; }
    }
}
