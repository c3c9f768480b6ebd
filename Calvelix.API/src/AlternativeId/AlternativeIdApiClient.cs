using FluentResults;
using Calvelix.API.Http;
using Calvelix.API.Models.AlternativeId;

namespace Calvelix.API.AlternativeId;

/// <summary>
/// The user's alternative identities and phone numbers; failures come back as failed results.
/// </summary>
public class AlternativeIdApiClient : IAlternativeIdApiClient
{
    /// <summary>
    /// The endpoints are relative paths, resolved against the BaseAddress of the injected
    /// HttpClient.
    /// </summary>
    private const string ProfilesEndpoint = "/v1/alternative-id/profiles";
    private const string GenerateProfileEndpoint = "/v1/alternative-id/profiles/generate";
    private const string PhoneNumbersEndpoint = "/v1/alternative-id/phone-numbers";

    private readonly HttpClient _httpClient;

    public AlternativeIdApiClient(HttpClient httpClient)
    {
        _httpClient = httpClient;
    }

    public Task<Result<IEnumerable<AlternativeIdProfileResponse>>> GetAlternativeIdProfileResponseAsync(
        CancellationToken cancellationToken = default) =>
        Send<IEnumerable<AlternativeIdProfileResponse>>(() => _httpClient.GetAsync(ProfilesEndpoint, cancellationToken));

    /// <summary>
    /// The address is posted as an object with a single "email" field.
    /// </summary>
    public Task<Result<AlternativeIdProfileResponse>> PostToGenerateAlternativeId(string userEmail,
        CancellationToken cancellationToken = default) =>
        Send<AlternativeIdProfileResponse>(() =>
            _httpClient.PostFromJsonEncodedContentAsync(GenerateProfileEndpoint, new { email = userEmail }, cancellationToken));

    public Task<Result<IEnumerable<AlternativeIdPhoneNumberResponse>>> GetAlternativeIdPhoneNumberAsync(
        CancellationToken cancellationToken = default) =>
        Send<IEnumerable<AlternativeIdPhoneNumberResponse>>(() => _httpClient.GetAsync(PhoneNumbersEndpoint, cancellationToken));

    /// <summary>
    /// The response is disposed once ToResult has read it. Any exception, including cancellation,
    /// becomes a failed result with an ExceptionalError instead of propagating.
    /// </summary>
    private static async Task<Result<T>> Send<T>(Func<Task<HttpResponseMessage>> request)
    {
        try
        {
            using var response = await request();
            return await response.ToResult<T>();
        }
        catch (Exception ex)
        {
            return Result.Fail<T>(new ExceptionalError(ex));
        }
    }
}
