/*
 * Holds the authentication state for one connection: the expected token, the encrypter agreed with
 * the peer, and an authorization policy. ValidateToken decrypts the incoming value with that
 * encrypter and compares the result to the stored token. IsAuthorized is handed straight to the
 * policy.
 */
using Microsoft.AspNet.SignalR.Hubs;
using Calvelix.Infrastructure.Communication.SignalR.Auhtorization;
using Calvelix.Utilities.Security.InterprocessSecurity;

namespace Calvelix.Infrastructure.Communication.Authentication
{
    public class AuthenticationContext
    {
        private readonly string _token;
        private readonly IAuthorization _authorization;
        private readonly ConnectionEncrypter _connectionEncrypter;

        public AuthenticationContext(string token, ConnectionEncrypter connectionEncrypter, IAuthorization authorization)
        {
            _token = token;
            _authorization = authorization;
            _connectionEncrypter = connectionEncrypter;
        }

        public ConnectionEncrypter ConnectionEncrypter => _connectionEncrypter;

        public bool ValidateToken(string token)
        {
            // String == is ordinal, so the decrypted value must match the stored token exactly,
            // including case.
            return ConnectionEncrypter.DecryptToBase64(token) == _token;
        }

        public bool IsAuthorized(MethodDescriptor method)
        {
            return _authorization.IsAuthorized(method);
        }
    }
}
