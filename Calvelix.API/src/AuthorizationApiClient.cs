/*
 * Handles sign-in and account security calls: password, remote-hash and external logins, account
 * creation, password change, two-factor activation and login-code exchange. The token-issuing
 * flows go through TokenClient and turn its token into an AuthenticationTokenPair of access and
 * renew token. The remaining calls post or get directly on the HttpClient. Failures reach callers
 * in different forms depending on the method: FluentResults Result values, a bool or tuple, or
 * HttpRequestException from EnsureContentReturned.
 */
using System;
using System.Globalization;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using FluentResults;
using Newtonsoft.Json;
using Calvelix.API.Clients;
using Calvelix.API.Errors;
using Calvelix.API.Http;
using Calvelix.API.Http.Handlers;
using Calvelix.API.Models;
using Calvelix.API.Models.PasswordChange;
using Calvelix.API.NotificationCenter.Models;

namespace Calvelix.API
{
    public class AuthorizationApiClient : ApiClientBase, IAuthorizationClient
    {
        private readonly HttpClient _client;
        private readonly TokenClient _tokenClient;

        public AuthorizationApiClient(HttpClient httpClient, TokenClient tokenClient) : base(httpClient)
        {
            _tokenClient = tokenClient;
            _client = httpClient;
        }

        /// <summary>
        /// Username and password are posted as UserCredentials to the login endpoint through the
        /// generic Login helper.
        /// </summary>
        public async Task<Result<AuthenticationTokenPair>> Login(string username, string password, CancellationToken cancellationToken)
        {
              return await Login(new UserCredentials(username, password), "/v1/auth/login", cancellationToken);
        }

        /// <summary>
        /// Same flow as the password login, but sends a UserAuthorizationHash to the remote
        /// endpoint.
        /// </summary>
        public async Task<Result<AuthenticationTokenPair>> Login(string authorizationHash, CancellationToken cancellationToken)
        {
            return await Login(new UserAuthorizationHash { Hash = authorizationHash }, "/v1/auth/remote", cancellationToken);
        }

        /// <summary>
        /// The tuple means (true, null) on success, and (false, error) or (false, null) on failure.
        /// The new password is sent twice, as both Password and ConfirmPassword.
        /// </summary>
        public async Task<(bool isSuccess, PasswordChangeResponse error)> ChangePassword(string oldPassword, string newPassword, CancellationToken cancellationToken = default)
        {
            using var response = await _client.PutFromJsonEncodedContentAsync("/v1/account/users",
                new PasswordChangeRequest
                {
                    Password = newPassword,
                    ConfirmPassword = newPassword,
                    OldPassword = oldPassword
                }, cancellationToken);

            // A null response gives (false, null) rather than throwing.
            if (response is null)
            {
                return new ValueTuple<bool, PasswordChangeResponse>(false, null);
            }

            if (response.IsSuccessStatusCode)
            {
                return new ValueTuple<bool, PasswordChangeResponse>(true, null);
            }

            // On failure the body is read and, when not empty, deserialized as the error details;
            // JsonConvert throws if that body is not valid JSON.
            var responseContent = await response.Content.ReadAsStringAsync(cancellationToken);

            return !string.IsNullOrEmpty(responseContent)
                ? new ValueTuple<bool, PasswordChangeResponse>(false, JsonConvert.DeserializeObject<PasswordChangeResponse>(responseContent))
                : new ValueTuple<bool, PasswordChangeResponse>(false, null);
        }

        /// <summary>
        /// The status is not checked; only a null body throws, through EnsureContentReturned.
        /// </summary>
        public async Task<AuthorizationHash> PostAuthorizationHash(CancellationToken cancellationToken = default)
        {
            using var response = await _client.PostFromJsonEncodedContentAsync("/v1/account/authorization/link",
                new { }, cancellationToken);

            var content = await response.Content.ReadAsJsonAsync<AuthorizationHash>();
            EnsureContentReturned(content);

            return content;
        }

        public async Task<Result> VerifyTwoFactorAuthenticationCode(string authToken, string otp, CancellationToken cancellationToken = default)
        {
            // The bearer token is set on the shared client's default headers, so it stays on every
            // later request this HttpClient sends.
            _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", authToken);
            using var response = await _client.PostFromJsonEncodedContentAsync("/v1/auth/activate", new
                {
                    otp
                },
                cancellationToken
            );

            // A failure carries the response status code inside HttpError.
            return response.IsSuccessStatusCode
                ? Result.Ok()
                : Result.Fail(new HttpError(response.StatusCode));
        }

        public async Task<NotificationCenterAuthorizationInfo> GetNotificationCenterAuthorizationInfo(CancellationToken cancellationToken = default)
        {
            var response = await _client.GetAsync<NotificationCenterAuthorizationInfo>("v1/notification/authorization", cancellationToken);
            EnsureContentReturned(response);

            return response;
        }

        /// <summary>
        /// Same pattern as PostAuthorizationHash: an empty JSON body, and a null LoginCode throws.
        /// </summary>
        public async Task<LoginCode> PostLoginCode(CancellationToken cancellationToken = default)
        {
            using var response = await _client.PostFromJsonEncodedContentAsync("/v1/account/authorization/create",
                new { }, cancellationToken);

            var content = await response.Content.ReadAsJsonAsync<LoginCode>();
            EnsureContentReturned(content);

            return content;
        }

        /// <summary>
        /// Only the status decides the result; the response body is ignored.
        /// </summary>
        public async Task<bool> PostLoginCodeForValidation(string code, CancellationToken cancellationToken = default)
        {
            using var response = await _client.PostFromJsonEncodedContentAsync("/v1/account/authorization/assign",
                new { code }, cancellationToken);

            return response.IsSuccessStatusCode;
        }

        public async Task<Result<string>> GetState(string codeChallenge, string platform, int randomPort,
            CancellationToken cancellationToken = default)
        {
            try
            {
                // The platform is lower-cased invariantly, so platform "Apple", challenge "xyz"
                // and port 5000 give
                // "/v1/challenge/apple?codeChallenge=xyz&appPlatform=3&port=5000".
                var uri = $"/v1/challenge/{platform.ToLower(CultureInfo.InvariantCulture)}?codeChallenge={codeChallenge}&appPlatform=3&port={randomPort}";
                using var response = await _client.GetAsync(uri, cancellationToken);
                response.EnsureSuccessStatusCode();
                var externalAuthState = await response.Content.ReadAsJsonAsync<ExternalAuthState>();
                EnsureContentReturned(externalAuthState);

                // A body that arrives without a state becomes NoLoginCodeError rather than an
                // empty success.
                if (string.IsNullOrEmpty(externalAuthState.State))
                {
                    return Result.Fail(new NoLoginCodeError());
                }

                return Result.Ok(externalAuthState.State);
            }
            catch (Exception e)
            {
                return Result.Fail(e.Message);
            }
        }

        public async Task<Result<AuthenticationTokenPair>> Login(ExternalAuthenticationParameters externalAuthenticationParameters, CancellationToken cancellationToken = default)
        {
            var result = await _tokenClient.GetToken(externalAuthenticationParameters, cancellationToken);
            // Map runs the conversion only on success and carries a failure's errors through.
            return result.Map(token => new AuthenticationTokenPair(token.AccessToken, token.RenewToken));
        }

        public async Task<Result<AuthenticationTokenPair>> CreateAccount(string registrationToken, CancellationToken cancellationToken = default)
        {
            var result = await _tokenClient.GetTokenWithCreateAccount(registrationToken, cancellationToken);
            // Errors are copied explicitly into a failed Result of the pair type; on success both
            // tokens are taken from the value.
            return result.IsSuccess
                ? Result.Ok(new AuthenticationTokenPair(result.Value.AccessToken, result.Value.RenewToken))
                : Result.Fail<AuthenticationTokenPair>(result.Errors);
        }

        /// <summary>
        /// Shared by the password and hash logins: the payload type and endpoint come from the
        /// caller, and TokenClient does the request.
        /// </summary>
        private async Task<Result<AuthenticationTokenPair>> Login<T>(T value, string endpoint, CancellationToken cancellationToken)
        {
            var result = await _tokenClient.GetToken(value, endpoint, cancellationToken);
            return result.Map(token => new AuthenticationTokenPair(token.AccessToken, token.RenewToken));
        }
    }
}
