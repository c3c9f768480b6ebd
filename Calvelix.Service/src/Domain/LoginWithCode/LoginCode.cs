/*
 * Holds a login code together with its hash and an expiry value. The code and hash must be
 * non-empty, while expiresAfter is stored without any check.
 */
using Calvelix.Utilities;

namespace Calvelix.Domain.LoginWithCode
{
    public class LoginCode
    {
        private readonly int _expiresAfter;
        private readonly string _code;
        private readonly string _hash;

        public LoginCode(
            int expiresAfter,
            string code,
            string hash)
        {
            Calvelix.Utilities.Guard.NotEmpty(code, "code");
            Calvelix.Utilities.Guard.NotEmpty(hash, "hash");

            _expiresAfter = expiresAfter;
            _code = code;
            _hash = hash;
        }

        public int ExpiresAfter => _expiresAfter;
        public string Code => _code;
        public string Hash => _hash;
    }
}
