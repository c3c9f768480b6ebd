/*
 * Base class for browser-based sign-in with an external provider. The parameterless Authenticate
 * runs the code-capture flow and then LoginExternal. The capture flow picks a free local port,
 * builds a verifier and its SHA-256 challenge, asks the server for a state, and waits for the
 * browser redirect that carries the code. It then stores the exchange parameters in a field that
 * LoginExternal sends to obtain tokens, which are saved to settings storage. CreateAccount takes a
 * registration token instead of the captured parameters. Subclasses supply the provider's query
 * parameters through GetAuthParameters.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Calvelix.API.Clients;
using Calvelix.API.Models;
using Calvelix.Domain.Errors;
using Calvelix.Domain.ExternalAuthentication;
using Calvelix.Domain.Settings;
using Calvelix.Infrastructure.ExternalAuthentication.HttpListener;
using Tokens = Calvelix.Domain.Settings.Tokens;

namespace Calvelix.Infrastructure.ExternalAuthentication
{
    public abstract class ExternalAuthentication : IExternalAuthentication
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly IAuthorizationClient _authorizationClient;
        private readonly IExternalAuthenticatorAwaiter _externalAuthenticatorAwaiter;
        private readonly ExternalAuthenticationProperties _properties;
        private readonly SettingsStorage _settingsStorage;

        private readonly ITCPListener _tcpListener;
        /// <summary>
        /// Written only by Authenticate(cts). LoginExternal sends whatever it holds, so
        /// LoginExternal must run after a capture has succeeded.
        /// </summary>
        private ExternalAuthenticationParameters _parameters;
        /// <summary>
        /// Created by the parameterless Authenticate. A source passed directly to Authenticate(cts)
        /// is never stored here, so Cancel cannot reach it.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;

        protected ExternalAuthentication(
            IAuthorizationClient authorizationClient,
            SettingsStorage settingsStorage,
            ExternalAuthenticationProperties properties,
            ITCPListener tcpListener = null,
            IExternalAuthenticatorAwaiter externalAuthenticatorAwaiter = null)
        {
            _authorizationClient = authorizationClient;
            _settingsStorage = settingsStorage;
            _properties = properties;
            // The defaults build a real listener and awaiter when none are injected.
            _externalAuthenticatorAwaiter = externalAuthenticatorAwaiter
                ?? new ExternalAuthenticatorAwaiter(new HttpListenerClient());
            _tcpListener = tcpListener ?? new TCPListener();
        }

        /// <summary>
        /// Captures the code in the browser, then exchanges it for tokens; Cancel stops the wait.
        /// </summary>
        public async Task Authenticate()
        {
            // Each call replaces the source, so Cancel only affects the most recent call.
            _cancellationTokenSource = new CancellationTokenSource();
            await Authenticate(_cancellationTokenSource);
            // Runs only if the capture finished without throwing, so a cancelled wait never
            // reaches the login request.
            await LoginExternal();
        }

        public Task Cancel()
        {
            // Before the first Authenticate, the null-conditional makes this a no-op. The returned
            // task is always already complete.
            _cancellationTokenSource?.Cancel();
            return Task.CompletedTask;
        }

        public async Task Authenticate(CancellationTokenSource cts)
        {
            try
            {
                // The same port goes to the state request and to the awaiter, so the redirect
                // target and the local listener match.
                var redirectPortNumber = _tcpListener.GetRandomUnusedPort();
                // The verifier stays on this machine until LoginExternal sends it with the code.
                // Only its hash, the challenge, goes out with the state request and in the browser
                // parameters.
                var codeVerifier = HashGenerator.RandomDataBase64url(32 * 4);
                var challenge = HashGenerator.Sha256Base46String(codeVerifier);
                // Value is read without checking whether the result succeeded.
                var state = (await _authorizationClient.GetState(challenge, _properties.ProviderName, redirectPortNumber)).Value;
                // Cancelling cts.Token ends this wait, and the resulting TaskCanceledException is
                // rethrown without logging.
                var code = await _externalAuthenticatorAwaiter.WaitForExternalAuthentication(
                    state,
                    redirectPortNumber,
                    _properties.AuthorizationEndpoint,
                    GetAuthParameters(state, challenge),
                    _properties.ResponseString,
                    cts.Token);
                // For Apple and Microsoft the client id comes from the empty default in the
                // properties, and for Google it is empty in test mode.
                _parameters = new ExternalAuthenticationParameters(
                    code,
                    state,
                    codeVerifier,
                    _properties.ProviderName,
                    _properties.Tppv,
                    _properties.ClientId);
            }
            catch (DomainException e)
            { 
                Logger.Error("Failed to authenticate with message: " + e.Message);
                throw;
            }
            catch (TaskCanceledException) 
            {
                throw;
            }
            catch (Exception e)
            {
                Logger.Error("Failed to authenticate with message: " + e.Message);
                throw;
            }
        }

        public async Task CreateAccount(string registrationToken)
        {
            try
            {
                var result = await _authorizationClient.CreateAccount(registrationToken);

                // An unsuccessful result saves no tokens and is thrown as a failed account creation.
                if (result.IsSuccess)
                {
                    await SaveTokens(Map(result.Value));
                }
                else
                {
                    // This is thrown inside the try, so the general DomainException catch below
                    // logs it and rethrows it.
                    throw new DomainException(DomainExceptionTypes.ExternalCreateAccountFailed);
                }
            }
            catch (DomainException e) when (e.DomainType == DomainExceptionTypes.UserNotFound)
            {
                Logger.Error("User not found");
                throw new DomainException(DomainExceptionTypes.UserNotFound);
            }
            catch (DomainException e)
            {
                Logger.Error("Failed to authenticate with message: " + e.Message);
                throw;
            }
            catch (Exception e)
            {
                Logger.Error("Failed to authenticate with message: " + e.Message);
                throw;
            }
        }

        public async Task LoginExternal()
        {
            try
            {
                var result = await _authorizationClient.Login(_parameters);

                if (result.IsSuccess)
                {
                    await SaveTokens(Map(result.Value));
                }
                else
                {
                    // Like the failure in CreateAccount, this is caught by the general
                    // DomainException handler below and rethrown.
                    throw new DomainException(DomainExceptionTypes.ExternalLoginUnknown);
                }
            }
            catch (DomainException e) when (e.DomainType == DomainExceptionTypes.UserAlreadyHasDefaultRegion)
            {
                // The exception is rebuilt from the first two additional arguments, so the
                // incoming exception must carry at least two.
                throw new DomainException(DomainExceptionTypes.UserAlreadyHasDefaultRegion,
                    e.AdditionalArgs[0], e.AdditionalArgs[1]);
            }
            catch (DomainException e) when (e.DomainType == DomainExceptionTypes.UserAlreadyLogged)
            {
                throw new DomainException(DomainExceptionTypes.UserAlreadyLogged,
                    e.AdditionalArgs[0], e.AdditionalArgs[1]);
            }
            catch (DomainException e) when (e.DomainType == DomainExceptionTypes.UserNotFound)
            {
                Logger.Error("User not found");
                throw new DomainException(DomainExceptionTypes.UserNotFound);
            }
            catch (DomainException e)
            {
                Logger.Error("Failed to authenticate with message: " + e.Message);
                throw;
            }
            catch (Exception e)
            {
                Logger.Error("Failed to authenticate with message: " + e.Message);
                throw;
            }
        }

        /// <summary>
        /// Subclasses return the authorization query pairs and must escape values such as the
        /// redirect URI themselves.
        /// </summary>
        protected abstract global::System.Collections.Generic.Dictionary<string, string> GetAuthParameters(string state, string codeChallenge);

        private async Task SaveTokens(Tokens tokens)
        {
            await _settingsStorage.SaveTokens(tokens);   
        }

        /// <summary>
        /// The renew token is the first constructor argument and the token the second.
        /// </summary>
        private static Tokens Map(API.Http.Handlers.AuthenticationTokenPair value)
        {
            return new(value.RenewToken, value.Token);
        }
    }
}
