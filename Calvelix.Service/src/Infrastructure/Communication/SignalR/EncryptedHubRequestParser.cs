/*
 * Wraps another SignalR hub request parser and decrypts each incoming request first. The raw data
 * is read as a JSON envelope holding a public key and an encrypted payload. The public key selects
 * an authentication context, and that context's connection encrypter turns the payload into UTF-8
 * text. The inner parser then parses that text as an ordinary hub request. Any failure is logged
 * and rethrown.
 */
using Microsoft.AspNet.SignalR.Hubs;
using Microsoft.AspNet.SignalR.Json;
using Newtonsoft.Json;
using NLog;
using Calvelix.Infrastructure.Communication.Authentication;
using Calvelix.Infrastructure.Communication.SignalR.Models;

namespace Calvelix.Infrastructure.Communication.SignalR
{
    public class EncryptedHubRequestParser : IHubRequestParser
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        private readonly IAuthenticationService _authenticationService;
        private readonly IHubRequestParser _innerRequestParser;

        public EncryptedHubRequestParser(IAuthenticationService authenticationService,
            IHubRequestParser innerRequestParser)
        {
            _authenticationService = authenticationService;
            _innerRequestParser = innerRequestParser;
        }

        public HubRequest Parse(string data, JsonSerializer serializer)
        {
            try
            {
                // The same serializer is used for the envelope and for the inner parse.
                var invocation = serializer.Parse<EncryptedHubInvocation>(data);
                var decryptedInvocation =
                    _authenticationService.GetAuthenticationContext(invocation.PublicKey).ConnectionEncrypter
                        .DecryptToUtf8(invocation.Payload);

                return _innerRequestParser.Parse(decryptedInvocation, serializer);
            }
            catch (System.Exception exception)
            {
                Logger.Error(exception,
                    "Method request parsing failed due to inability to decrypt, alwayas requires logout and login request at least once");
                // A bare throw keeps the original exception and stack trace after logging, so
                // callers still see the failure.
                throw;
            }
        }
    }
}
