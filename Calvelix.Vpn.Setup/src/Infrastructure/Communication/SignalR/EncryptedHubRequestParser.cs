using Microsoft.AspNet.SignalR.Hubs;
using Microsoft.AspNet.SignalR.Json;
using Newtonsoft.Json;
using NLog;
using Calvelix.Infrastructure.Communication.Authentication;
using Calvelix.Infrastructure.Communication.SignalR.Models;
using System;

namespace Calvelix.Infrastructure.Communication.SignalR
{
    /// <summary>
    /// Represents encrypted hub request parser.
    /// </summary>
    public class EncryptedHubRequestParser : IHubRequestParser
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        private readonly IAuthenticationService authenticationService;
        private readonly IHubRequestParser innerRequestParser;

        /// <summary>
        /// Initializes a new instance of the <see cref="EncryptedHubRequestParser"/> class.
        /// </summary>
        /// <param name="authenticationService">A service that authenticates incoming connections.</param>
        /// <param name="innerRequestParser">Actual hub request parser. The current one only decrypts data.</param>
        public EncryptedHubRequestParser(IAuthenticationService authenticationService, IHubRequestParser innerRequestParser)
        {
            this.authenticationService = authenticationService;
            this.innerRequestParser = innerRequestParser;
        }

        /// <inheritdoc />
        public HubRequest Parse(string data, JsonSerializer serializer)
        {
            try
            {
                // The envelope is plain JSON carrying the client's public key and the encrypted
                // payload. Only the payload is decrypted and handed to the inner parser with the
                // same serializer.
                var encryptedHubInvocation = serializer.Parse<EncryptedHubInvocation>(data);

                // Decrypt the request
                var authenticationContext = authenticationService.GetAuthenticationContext(encryptedHubInvocation.PublicKey);
                // The public key in the envelope selects the decryption context, so each client's
                // payload is decrypted with its own key.
                var connectionEncrypter = authenticationContext.ConnectionEncrypter;
                var decryptedRequest = connectionEncrypter.DecryptToUtf8(encryptedHubInvocation.Payload);
                return innerRequestParser.Parse(decryptedRequest, serializer);
            }
            catch (Exception exception)
            {
                // Any failure in parsing, lookup or decryption is logged here and rethrown
                // unchanged, so SignalR still receives the original exception.
                Logger.Error(exception, "Unable to parse encrypted invocation.");
                throw;
            }
        }
    }
}
