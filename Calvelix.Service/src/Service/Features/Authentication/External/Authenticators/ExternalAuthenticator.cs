using FluentResults;
using NLog;
using Calvelix.API.Clients;
using Calvelix.API.Errors;
using Calvelix.API.Models;
using Calvelix.Service.Features.Authentication.External.AuthenticationDataProviders;
using Calvelix.Service.Features.Authentication.External.Awaiters;
using Calvelix.Service.Features.Authentication.External.Exceptions;
using Calvelix.Service.Features.Authentication.External.Generators;
using Calvelix.Service.Features.Authentication.External.Providers;
using Calvelix.Service.Features.Authentication.Options;
using Calvelix.Service.Features.Authentication.Services;
using Calvelix.ServiceContracts.Authentication.Models;

namespace Calvelix.Service.Features.Authentication.External.Authenticators;

/// <summary>
/// Browser sign-in with PKCE: the server's state ties the round trip to a local port and a code
/// challenge, the code that comes back to that port is exchanged for tokens, and the tokens are
/// stored through the login service. Throws ExternalAuthenticationException (or
/// OperationCanceledException) when the login does not end with tokens.
/// </summary>
public class ExternalAuthenticator : IExternalAuthenticator
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
    private readonly IAuthorizationClient _authorizationClient;
    private readonly IExternalAuthenticatorAwaiter _awaiter;
    private readonly IHashGenerator _hashGenerator;
    private readonly IUnusedPortProvider _portProvider;
    private readonly IUserLoginService _userLoginService;
    private readonly AuthenticationOptions _options;
    private CancellationTokenSource? _cancellation;

    public ExternalAuthenticator(
        IAuthorizationClient authorizationClient,
        IExternalAuthenticatorAwaiter awaiter,
        IHashGenerator hashGenerator,
        IUnusedPortProvider portProvider,
        IUserLoginService userLoginService,
        AuthenticationOptions options)
    {
        _authorizationClient = authorizationClient;
        _awaiter = awaiter;
        _hashGenerator = hashGenerator;
        _portProvider = portProvider;
        _userLoginService = userLoginService;
        _options = options;
    }

    public async Task Authenticate(IExternalAuthenticationDataProvider dataProvider)
    {
        // The timeout covers the whole login: the state request, the browser wait and the token
        // exchange.
        using var cancellation = new CancellationTokenSource(_options.ExternalLoginTimeout);
        // Publishes this source for Cancel and cancels any login still running, so starting a new
        // login ends the previous one.
        Interlocked.Exchange(ref _cancellation, cancellation)?.Cancel();
        try
        {
            var port = _portProvider.GetRandomUnusedPort();
            // 32 * 4 = 128 random bytes encode to more than 128 characters, which the generator
            // cuts back to 128.
            var codeVerifier = _hashGenerator.GenerateBase64String(32 * 4);
            var challenge = _hashGenerator.GenerateSha256Base64String(codeVerifier);

            // The server receives the port with the challenge, so the state it returns ties them
            // together; the redirect must come back to this port.
            var state = await _authorizationClient.GetState(challenge, dataProvider.ProviderName, port, cancellation.Token);
            ThrowOnFailure(state);

            var code = await _awaiter.WaitForExternalAuthentication(
                state.Value,
                port,
                dataProvider.GetAuthRequestUri(state.Value, challenge),
                dataProvider.ResponseContent,
                cancellation.Token);

            // The verifier, not the challenge, goes with the code, so the server can check it
            // against the challenge sent earlier.
            var parameters = new ExternalAuthenticationParameters(code, state.Value, codeVerifier, dataProvider.ProviderName, dataProvider.Tppv, dataProvider.ClientId);
            var tokens = await _authorizationClient.Login(parameters, cancellation.Token);
            ThrowOnFailure(tokens);

            // Tokens are stored only after both API calls succeed.
            await _userLoginService.Login(tokens.Value.Token!, tokens.Value.RenewToken!);
        }
        finally
        {
            // Clears the field only if it still holds this source, so a newer login's source is
            // not dropped when an older login finishes.
            Interlocked.CompareExchange(ref _cancellation, null, cancellation);
        }
    }

    public Task Cancel()
    {
        // Cancels only the login currently published; with none running this does nothing.
        _cancellation?.Cancel();
        return Task.CompletedTask;
    }

    private static void ThrowOnFailure(IResultBase result)
    {
        if (result.IsSuccess)
        {
            return;
        }

        // Only the first error decides which exception is thrown.
        var error = result.Errors.FirstOrDefault();
        _logger.Error($"External login failed: {error?.Message}");
        // The 2FA case keeps both tokens so the code can be verified with them. Any other error,
        // including none at all, becomes ApiException.
        throw error switch
        {
            TwoFactorAuthRequiredError twoFactor => new ExternalAuthentication2FaRequiredException(twoFactor.AccessToken, twoFactor.RenewToken),
            NoLoginCodeError => new ExternalAuthenticationException(ExternalLoginError.NoLoginCode, error.Message),
            _ => new ExternalAuthenticationException(ExternalLoginError.ApiException, error?.Message)
        };
    }
}
