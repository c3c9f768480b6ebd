/*
 * Runs a background loop that serves clients of one named pipe in turn, swapping public keys with
 * each and registering an authentication context keyed by the client's key. Start launches
 * RunAsync, which passes AuthenticateWithPipe to a wrapped retry policy. A finished exchange
 * returns true, which the inner policy retries at once, so a fresh pipe waits for the next client.
 * Cancellation returns false and ends the loop. Failures go to the notifier and are rethrown, and
 * the outer policy retries them after a three-second wait.
 */
using System;
using System.IO.Pipes;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Polly;
using Polly.Wrap;
using Calvelix.Communication.Internal.Server.Authentication;
using Calvelix.Communication.Internal.Server.NamedPipes.Authentication.Exceptions;
using Calvelix.Communication.Internal.Server.NamedPipes.Options;
using Calvelix.Utilities.Security.InterprocessSecurity;

namespace Calvelix.Communication.Internal.Server.NamedPipes.Authentication
{
    public class NamedPipeAuthenticator : INamedPipeAuthenticator, IDisposable
    {
        private readonly NamedPipeAuthenticationOptions _options;
        private readonly IAuthenticationService _authenticationService;
        private readonly INamedPipeAuthorizationProvider _namedPipeAuthorizationProvider;
        private readonly IAuthenticationNotifier _authenticationNotifier;
        private readonly AsyncPolicy<bool> _retryPolicy;
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Replaced on each Start, and cancelled by Dispose; its token is the one the running loop
        /// observes.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;

        public NamedPipeAuthenticator(NamedPipeAuthenticationOptions options,
            IAuthenticationService authenticationService, INamedPipeAuthorizationProvider namedPipeAuthorizationProvider,
            IAuthenticationNotifier authenticationNotifier)
        {
            _options = options;
            _authenticationService = authenticationService;
            _namedPipeAuthorizationProvider = namedPipeAuthorizationProvider;
            _authenticationNotifier = authenticationNotifier;
            _retryPolicy = CreateRetryPolicy();
        }

        public void Start()
        {
            // Cancels the token of any loop already started, so that loop's pending wait or read
            // stops before the new loop creates its pipe.
            _cancellationTokenSource?.Cancel();
            _cancellationTokenSource = new CancellationTokenSource();
            // The lambda reads the field when it runs, after the new source is assigned, so it
            // takes the new token.
            Task.Factory.StartNew(() => RunAsync(_cancellationTokenSource.Token), TaskCreationOptions.LongRunning);
        }

        public void Dispose()
        {
            _cancellationTokenSource?.Cancel();
            _cancellationTokenSource?.Dispose();
        }

        private async Task RunAsync(CancellationToken token)
        {
            Logger.Info("Starting pipe authenticator");
            await _retryPolicy.ExecuteAsync(AuthenticateWithPipe, token);
        }

        private NamedPipeServerStream CreateNamedPipe()
        {
            try
            {
                // A limit of one server instance means a pipe of this name must be disposed before
                // the next is created; the using block in AuthenticateWithPipe ensures that.
                return OperatingSystem.IsWindows()
                    ? CreateSecuredNamedPipe()
                    // Elsewhere the pipe is a Unix domain socket, which has no access rules of this kind.
                    : new NamedPipeServerStream(_options.PipeName, PipeDirection.InOut, 1, PipeTransmissionMode.Byte,
                        PipeOptions.Asynchronous, 1024, 1024);
            }
            catch (Exception e)
            {
                throw new PipeCreationException("Failed to create pipe " + _options.PipeName, e);
            }
        }

        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        private NamedPipeServerStream CreateSecuredNamedPipe()
        {
            var pipeSecurity = new PipeSecurity();
            // Any authenticated account gets read and write access; no other access rule is added.
            var writeAllowedIdentity = new SecurityIdentifier(WellKnownSidType.AuthenticatedUserSid, null);
            pipeSecurity.AddAccessRule(
                new PipeAccessRule(writeAllowedIdentity, PipeAccessRights.ReadWrite, AccessControlType.Allow));
            return NamedPipeServerStreamAcl.Create(_options.PipeName, PipeDirection.InOut, 1, PipeTransmissionMode.Byte,
                PipeOptions.Asynchronous, 1024, 1024, pipeSecurity);
        }

        private async Task<bool> AuthenticateWithPipe(CancellationToken token)
        {
            try
            {
                using (var pipe = CreateNamedPipe())
                {
                    await pipe.WaitForConnectionAsync(token);
                    Logger.Info("Pipe client connected");
                    await Authenticate(pipe, token);
                    return true;
                }
            }
            catch (OperationCanceledException e)
            {
                Logger.Warn(e, "Pipe authentication cancelled");
                return false;
            }
            catch (PipeCreationException e)
            {
                await _authenticationNotifier.OnPipeCreationFailed(_options.PipeName, e);
                throw;
            }
            catch (Exception e)
            {
                // Rethrown, so that the retry policy logs it and serves the next client after its wait.
                var authenticationException = new AuthenticationException("Pipe client failed to authenticate", e);
                await _authenticationNotifier.OnAuthenticationFailed(_options.PipeName, authenticationException);
                throw authenticationException;
            }
        }

        /// <summary>
        /// The server sends its key first and then reads the client's, so the client must read
        /// before it writes. The encrypter only gets the other side's key after that read.
        /// </summary>
        private async Task Authenticate(PipeStream pipe, CancellationToken token)
        {
            var encrypter = new ConnectionEncrypter();
            await SendKey(pipe, encrypter.PublicKey, token);
            var publicKey = await ReceiveKey(pipe, token);
            encrypter.WithOtherPublicKey(publicKey);
            var authorization = _namedPipeAuthorizationProvider.GetAuthorization(pipe);
            var authorizationId = CreateRandomGuid();
            var authenticationContext =
                new AuthenticationContext(authorizationId, encrypter, authorization);
            // The context is registered under the Base64 text of the client's public key.
            var publicKeyId = Convert.ToBase64String(publicKey);
            var isAdded = _authenticationService.AddAuthenticationContext(publicKeyId, authenticationContext);
            // When the service refuses the context, the client gets no third message, and the
            // method still returns normally, so the loop counts it as a success.
            if (!isAdded)
            {
                Logger.Warn("Didn't pass authentication");
                return;
            }

            // The random id stored in the context is the only message sent encrypted.
            var passwordEncrypted = encrypter.EncryptBase64(authorizationId);
            await SendKey(pipe, passwordEncrypted, token);
        }

        private static async Task SendKey(PipeStream pipe, byte[] publicKey, CancellationToken token)
        {
            await pipe.WriteAsync(publicKey, 0, publicKey.Length, token);
            // Blocks until the client has read everything, so each message is consumed before the
            // next step. Only Windows has it; a Unix domain socket keeps what is written for the reader.
            if (OperatingSystem.IsWindows())
                pipe.WaitForPipeDrain();
        }

        /// <summary>
        /// Takes what a single read returns, at most 1024 bytes. If the client closes first, the
        /// read returns 0 and the result is an empty array.
        /// </summary>
        private static async Task<byte[]> ReceiveKey(PipeStream pipe, CancellationToken token)
        {
            var buffer = new byte[1024];
            var numRead = await pipe.ReadAsync(buffer, 0, buffer.Length, token);
            return buffer.Take(numRead).ToArray();
        }

        private static string CreateRandomGuid()
        {
            var id = Guid.NewGuid();
            // The default Guid text has 36 characters with four hyphens; removing them leaves 32
            // hex digits.
            return new string(id.ToString().Where(c => c != '-').ToArray());
        }

        /// <summary>
        /// The outer policy retries any exception forever, waiting 3 seconds and logging each one.
        /// It wraps the inner policy, which only looks at results: true is retried at once and
        /// false is returned through both policies.
        /// </summary>
        private static AsyncPolicy<bool> CreateRetryPolicy()
        {
            var exceptionRetryPolicy = Policy.Handle<Exception>()
                .WaitAndRetryForeverAsync(i => TimeSpan.FromSeconds(3), (ex, span) => Logger.Error(ex, "Error while authenticating with pipe"));

            // True, meaning a client was served, counts as the retry case here, so the loop keeps
            // accepting clients until it is cancelled.
            var resultRetryPolicy = Policy.HandleResult<bool>(r => { return r; })
                .RetryForeverAsync();

            return exceptionRetryPolicy.WrapAsync(resultRetryPolicy);
        }
    }
}
