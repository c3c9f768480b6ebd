using System.Net.Http;
using FluentResults;
using Calvelix.API.Clients;
using Calvelix.API.Errors;
using Calvelix.API.Http;
using Calvelix.API.Models;

namespace Calvelix.API;

/// <summary>
/// Gets token pairs from the API: by login, by external (OAuth) login, by account creation and by
/// renewal. Its HttpClient carries no user token. A failure status comes back as HttpError, an
/// unreachable API as NetworkUnreachableError, and a login that waits for its two-factor code as
/// TwoFactorAuthRequiredError with the pair to activate.
/// </summary>
public class TokenClient : ITokenClient
{
    private const string RenewEndpoint = "/v1/auth/renew";
    private const string CreateAccountEndpoint = "/v1/oauth/register";

    private readonly HttpClient _httpClient;

    public TokenClient(HttpClient httpClient)
    {
        _httpClient = httpClient;
    }

    public Task<Result<TokenPair>> GetToken<T>(T body, string endpoint, CancellationToken cancellationToken = default) =>
        RequestTokens(endpoint, body, cancellationToken);

    public Task<Result<TokenPair>> GetToken(ExternalAuthenticationParameters externalAuthenticationParameters,
        CancellationToken cancellationToken = default) =>
        RequestTokens(externalAuthenticationParameters.GetLoginUri(), new { }, cancellationToken);

    public Task<Result<TokenPair>> GetTokenWithCreateAccount(string registrationToken, CancellationToken cancellationToken = default) =>
        RequestTokens(CreateAccountEndpoint, new { registrationToken }, cancellationToken);

    public Task<Result<TokenPair>> GetRenewedAccessToken(string renewToken, CancellationToken cancellationToken = default) =>
        RequestTokens(RenewEndpoint, new { renewToken }, cancellationToken);

    private async Task<Result<TokenPair>> RequestTokens<T>(string endpoint, T body, CancellationToken cancellationToken)
    {
        HttpResponseMessage response;
        try
        {
            response = await _httpClient.PostFromJsonEncodedContentAsync(endpoint, body, cancellationToken);
        }
        catch (HttpRequestException ex) when (ex.StatusCode is null)
        {
            return Result.Fail(new NetworkUnreachableError().CausedBy(ex));
        }

        using (response)
        {
            if (!response.IsSuccessStatusCode)
            {
                return Result.Fail(new HttpError(response.StatusCode));
            }

            var tokens = await response.Content.ReadAsJsonAsync<TokenPair>();
            if (string.IsNullOrEmpty(tokens?.AccessToken) || string.IsNullOrEmpty(tokens.RenewToken))
            {
                return Result.Fail("The API answered without a token pair");
            }

            return tokens.RequiresTwoFactorAuth
                ? Result.Fail(new TwoFactorAuthRequiredError(tokens.AccessToken, tokens.RenewToken))
                : Result.Ok(tokens);
        }
    }
}
