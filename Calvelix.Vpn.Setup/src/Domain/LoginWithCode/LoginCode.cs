/*
 * Holds a login code with its hash and an expiry value, passing code and hash through
 * Guard.NotEmpty while expiresAfter is stored without any check.
 */
using Calvelix.Utilities;

namespace Calvelix.Domain.LoginWithCode
{
    public class LoginCode
    {
        private readonly int _expiresAfter;
        private readonly string _code;
        private readonly string _hash;

        public int ExpiresAfter => _expiresAfter;

        public string Code => _code;

        public string Hash => _hash;


        public LoginCode(int expiresAfter, string code, string hash)
        {
            Guard.NotEmpty(code, nameof(code));
            Guard.NotEmpty(hash, nameof(hash));

            _expiresAfter = expiresAfter;
            _code = code;
            _hash = hash;

        }
    }
}
