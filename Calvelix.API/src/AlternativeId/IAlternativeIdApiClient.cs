using FluentResults;
using Calvelix.API.Models.AlternativeId;

namespace Calvelix.API.AlternativeId;

/// <summary>
/// The token is optional on every call. In AlternativeIdApiClient, cancelling yields a failed
/// result rather than an exception.
/// </summary>
public interface IAlternativeIdApiClient
{
    Task<Result<IEnumerable<AlternativeIdProfileResponse>>> GetAlternativeIdProfileResponseAsync(CancellationToken cancellationToken = default);

    Task<Result<AlternativeIdProfileResponse>> PostToGenerateAlternativeId(string userEmail, CancellationToken cancellationToken = default);

    Task<Result<IEnumerable<AlternativeIdPhoneNumberResponse>>> GetAlternativeIdPhoneNumberAsync(CancellationToken cancellationToken = default);
}
