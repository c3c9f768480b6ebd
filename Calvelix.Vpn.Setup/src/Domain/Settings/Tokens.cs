/*
 * Keeps a renewal token and an authentication token together, passing each through Guard.NotEmpty
 * before storing it.
 */
using Calvelix.Utilities;

namespace Calvelix.Domain.Settings
{
    public class Tokens
    {
        /// <summary>
        /// Readonly and set only in the constructor, so both values stay fixed for the object's
        /// lifetime.
        /// </summary>
        private readonly string _renewalToken;

        private readonly string _authenticationToken;

        public string RenewalToken => this._renewalToken;

        public string AuthenticationToken => this._authenticationToken;

        public Tokens(string renewalToken, string authenticationToken)
        {
            Guard.NotEmpty(renewalToken, g.a(25513), null);
            Guard.NotEmpty(authenticationToken, g.a(25498), null);
            this._renewalToken = renewalToken;
            this._authenticationToken = authenticationToken;
        }
    }
}
