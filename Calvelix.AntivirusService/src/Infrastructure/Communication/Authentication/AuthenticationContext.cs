using Calvelix.Infrastructure.Communication.SignalR.Auhtorization;
using Calvelix.Utilities.Security.InterprocessSecurity;

using Microsoft.AspNet.SignalR.Hubs;

namespace Calvelix.Infrastructure.Communication.Authentication
{
    /// <summary>
    /// Describes concept of single authentication context which is unique for each client (client app will generate a random token).
    /// </summary>
    public class AuthenticationContext
    {
        /// <summary>
        /// Stored in the form DecryptToBase64 returns. ValidateToken decrypts the incoming value
        /// and compares with ordinal string equality, so both sides must use the same encoding.
        /// </summary>
        private readonly string token;
        private readonly IAuthorization authorization;
        /// <summary>
        /// Holds the keys agreed with this one client only. A token encrypted under another
        /// client's keys will not decrypt to the stored token.
        /// </summary>
        private readonly ConnectionEncrypter connectionEncrypter;

        /// <summary>
        /// Initializes a new instance of the <see cref="AuthenticationContext"/> class.
        /// </summary>
        /// <param name="token">The token which can be used to authorize client.</param>
        /// <param name="connectionEncrypter">The concrete instance of <see cref="ConnectionEncrypter"/> for this client.</param>
        /// <param name="authorization">The concrete <see cref="IAuthorization"/> instance that verifies user authorization on API calls.</param>
        public AuthenticationContext(string token, ConnectionEncrypter connectionEncrypter, IAuthorization authorization)
        {
            this.token = token;
            this.authorization = authorization;
            this.connectionEncrypter = connectionEncrypter;
        }

        /// <summary>
        /// Gets the encrypter instance.
        /// </summary>
        public ConnectionEncrypter ConnectionEncrypter => connectionEncrypter;

        /// <summary>
        /// Validates provided token is correct for current context.
        /// </summary>
        /// <param name="token">Token to verify.</param>
        /// <returns><see langword="true"/> if <paramref name="token"/> is valid.</returns>
        public bool ValidateToken(string token)
            => connectionEncrypter.DecryptToBase64(token) == this.token;

        /// <summary>
        /// Checks whether the method is authorized to be invoked using specific authorization algorithm.
        /// </summary>
        /// <param name="method">The method information which is passed with each api call.</param>
        /// <returns>Returns <see langword="true"/> if caller is authorized to invoke this method and <see langword="false"/> if not.</returns>
        public bool IsAuthorized(MethodDescriptor method)
            => authorization.IsAuthorized(method);
    }
}
